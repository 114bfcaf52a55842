/*
 * Holds two model IDs and a list of per-drawing results as mutable properties; the list is stored
 * by reference and stays null until set, so readers must check it before iterating.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
	public class UploadResult
	{
		private int buildingModelBaseID;

		private int buildingModelID;

		private List<UploadResultDrawingInfo> drawings;

		public int BuildingModelBaseID
		{
			get
			{
				return this.buildingModelBaseID;
			}
			set
			{
				this.buildingModelBaseID = value;
			}
		}

		public int BuildingModelID
		{
			get
			{
				return this.buildingModelID;
			}
			set
			{
				this.buildingModelID = value;
			}
		}

		public List<UploadResultDrawingInfo> Drawings
		{
			get
			{
				return this.drawings;
			}
			set
			{
				this.drawings = value;
			}
		}
	}
}
