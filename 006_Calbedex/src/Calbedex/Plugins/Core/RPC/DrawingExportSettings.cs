/*
 * Groups one ViewBuildingModel with sheets and views as ViewFragment lists and rooms as a ViewRoom
 * list. Each setter stores the caller's list itself, so later edits to that list show through
 * here, and every list starts as null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class DrawingExportSettings
    {
		private ViewBuildingModel _buildingModel;

		private List<ViewFragment> _sheets;

		private List<ViewFragment> _views;

		private List<ViewRoom> _rooms;

		public ViewBuildingModel BuildingModel
		{
			get
			{
				return _buildingModel;
			}
			set
			{
				_buildingModel = value;
			}
		}

		public List<ViewFragment> Sheets
		{
			get
			{
				return _sheets;
			}
			set
			{
				_sheets = value;
			}
		}

		public List<ViewFragment> Views
		{
			get
			{
				return _views;
			}
			set
			{
				_views = value;
			}
		}

		/// <summary>
		/// Rooms alone is declared as a member a payload may omit, so readers must allow it to be
		/// null.
		/// </summary>
		[DataMember(IsRequired = false)]
		public List<ViewRoom> Rooms
		{
			get
			{
				return _rooms;
			}
			set
			{
				_rooms = value;
			}
		}
	}
}
