/*
 * Groups the columns, property definitions and existing files for a box upload. Each list is
 * stored by reference and starts as null.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxUploadData
    {
        List<BoxCADColumn> columns;
        public List<BoxCADColumn> Columns { get => columns; set => columns = value; }
        List<CAD_BoxProperty> properties;
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }
        List<CAD_BoxFile> existingFiles;
        public List<CAD_BoxFile> ExistingFiles { get => existingFiles; set => existingFiles = value; }
    }
}
