/*
 * Bundles the column list, the property list and the already existing files for a box upload. Each
 * list is stored and returned by reference and stays null until a caller assigns it.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxUploadData
	{
		private List<BoxCADColumn> columns;
		private List<CAD_BoxProperty> properties;
		private List<CAD_BoxFile> existingFiles;
		
		public List<BoxCADColumn> Columns
		{
			get
			{
				return this.columns;
			}
			set
			{
				this.columns = value;
			}
		}
		
		public List<CAD_BoxProperty> Properties
		{
			get
			{
				return this.properties;
			}
			set
			{
				this.properties = value;
			}
		}
		
		public List<CAD_BoxFile> ExistingFiles
		{
			get
			{
				return this.existingFiles;
			}
			set
			{
				this.existingFiles = value;
			}
		}
    }
}
