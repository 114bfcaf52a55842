/*
 * Holds one folder's key, name, parent key, write permission, child folders and the metadata keys
 * required for drawings and for models, and builds an instance from a BoxCADFolder with a static
 * factory. The factory copies the scalar fields and replaces null metadata lists with empty ones,
 * so code reading the two required-metadata lists after creation needs no null check.
 */
using Calbedex.Plugins.Core.RPC;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
#pragma warning disable 1591
    class PluginWeb_Folder
    {
        private string _Name;
        private LongKey _ID;
        private LongKey? _ParentID;
        private bool _HasWritePermission;
        /// <summary>
        /// Starts as an empty list on each instance, and the factory below does not fill it.
        /// </summary>
        private List<PluginWeb_Folder> _Children = new List<PluginWeb_Folder>();
        private List<LongKey> requiredDrawingMetaData_ = new List<LongKey>();
        private List<LongKey> requiredModelMetaData_ = new List<LongKey>();

        public LongKey ID { get { return _ID; } set { _ID = value; } }
        public string Name { get { return _Name; } set { _Name = value; } }
        public LongKey? ParentID { get { return _ParentID; } set { _ParentID = value; } }
        public bool HasWritePermission { get { return _HasWritePermission; } set { _HasWritePermission = value; } }

        public List<PluginWeb_Folder> Children { get { return _Children; } set { _Children = value; } }

        public List<LongKey> RequiredDrawingMetaData {
            get { return requiredDrawingMetaData_; }
            set { requiredDrawingMetaData_ = value; }
        }

        public List<LongKey> RequiredModelMetaData {
            get { return requiredModelMetaData_; }
            set { requiredModelMetaData_ = value; }
        }

        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(BoxCADFolder boxFolder)
        {
            var folderView = new PluginWeb_Folder();
            folderView.ID = boxFolder.ID;
            folderView.Name = boxFolder.Name;
            folderView.ParentID = boxFolder.ParentID;
            folderView.HasWritePermission = boxFolder.HasWritePermission;
            // With the ?? fallback, a null source list becomes a new empty list, while a non-null
            // one is shared with the source folder rather than copied.
            folderView.RequiredDrawingMetaData = boxFolder.RequiredDrawingMetadata ?? new List<LongKey>();
            folderView.RequiredModelMetaData = boxFolder.RequiredModelMetadata ?? new List<LongKey>();


            return folderView;
        }
    }
#pragma warning restore 1591
}
