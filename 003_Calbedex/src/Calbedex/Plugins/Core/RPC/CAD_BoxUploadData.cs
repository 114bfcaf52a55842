/*
 * Bundles the column layout, the shared property list and the files already present for one upload
 * view; all three lists stay null until set.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxUploadData
    {
        List<BoxCADColumn> columns;
        List<CAD_BoxProperty> properties;
        List<CAD_BoxFile> existingFiles;

        public List<BoxCADColumn> Columns { get => columns; set => columns = value; }
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }
        public List<CAD_BoxFile> ExistingFiles { get => existingFiles; set => existingFiles = value; }
    }
}
