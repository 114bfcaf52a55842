/*
 * Groups three lists for one upload: columns, property definitions and already existing files.
 * Each list is null until set.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxUploadData
    {
        private List<BoxCADColumn> columns;
        private List<CAD_BoxProperty> properties;
        private List<CAD_BoxFile> existingFiles;

        public List<BoxCADColumn> Columns { get => columns; set => columns = value; }
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }
        public List<CAD_BoxFile> ExistingFiles { get => existingFiles; set => existingFiles = value; }
    }
}
