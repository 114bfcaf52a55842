/*
 * Groups the columns, properties and already existing box files for a box upload into three lists.
 * Each list starts null. Each setter stores the given list by reference without copying it, so
 * later additions by the caller show up here.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxUploadData
    {
        private List<BoxCADColumn> _columns;
        private List<CAD_BoxProperty> _properties;
        private List<CAD_BoxFile> _existingFiles;

        public List<BoxCADColumn> Columns
        {
            get
            {
                return _columns;
            }

            set
            {
                _columns = value;
            }
        }

        public List<CAD_BoxProperty> Properties
        {
            get
            {
                return _properties;
            }

            set
            {
                _properties = value;
            }
        }

        public List<CAD_BoxFile> ExistingFiles
        {
            get
            {
                return _existingFiles;
            }

            set
            {
                _existingFiles = value;
            }
        }
    }
}
