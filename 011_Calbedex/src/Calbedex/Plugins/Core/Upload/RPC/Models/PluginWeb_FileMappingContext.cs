/*
 * Bundles the file mapping rows with two flags, folder access and whether the sheet number column
 * is shown; Files has no initial list, so it reads null until a caller sets it.
 */
using System.Collections.Generic;


namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal class PluginWeb_FileMappingContext
	{
		public bool HasFolderAccess
		{
			get
			{
				return this.hasFolderAccess;
			}
			set
			{
				this.hasFolderAccess = value;
			}
		}

		public bool ShowSheetNumberColumn
		{
			get
			{
				return this.showSheetNumberColumn;
			}
			set
			{
				this.showSheetNumberColumn = value;
			}
		}

		public List<PluginWeb_FileMappingData> Files
		{
			get
			{
				return this.files;
			}
			set
			{
				this.files = value;
			}
		}

		private bool hasFolderAccess;

		private bool showSheetNumberColumn;

		private List<PluginWeb_FileMappingData> files;
	}
}
