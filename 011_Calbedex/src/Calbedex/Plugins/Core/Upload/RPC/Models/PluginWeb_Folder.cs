/*
 * Plain data holders for the upload RPC layer: a folder tree node that can be filled from a
 * BoxFolderItem, and level records that share enabled, export, elevation and source-GUID state
 * through a common base. PluginWeb_LevelCreation and PluginWeb_LevelMapping both derive from
 * PluginWeb_LevelDataShared, which in turn extends Plugin_AbstractData. A mapping takes its values
 * from a BoxLevel in its constructor, while the other classes are filled through their setters.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models;
using Calbedex.Plugins.Core.Shared.Models;


namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Folder
    {
        private EntityId _id;
        private string _name;
        private EntityId? _parentId;
        private bool _hasWritePermission;
        /// <summary>
        /// Children and the two metadata lists start empty rather than null, so callers can add to
        /// them straight after construction, though the setters can still replace them with null.
        /// </summary>
        private List<PluginWeb_Folder> _children = new List<PluginWeb_Folder>();
        private List<EntityId> _requiredDrawingMetaData = new List<EntityId>();
        private List<EntityId> _requiredModelMetaData = new List<EntityId>();
        public PluginWeb_Folder()
        {
        }
        public EntityId ID { get => _id; set => _id = value; }
        public string Name { get => _name; set => _name = value; }
        public EntityId? ParentID { get => _parentId; set => _parentId = value; }
        public bool HasWritePermission { get => _hasWritePermission; set => _hasWritePermission = value; }
        public List<PluginWeb_Folder> Children { get => _children; set => _children = value; }
        public List<EntityId> RequiredDrawingMetaData { get => _requiredDrawingMetaData; set => _requiredDrawingMetaData = value; }
        public List<EntityId> RequiredModelMetaData { get => _requiredModelMetaData; set => _requiredModelMetaData = value; }
        /// <summary>
        /// Copies identity, name, parent and permission from the box folder; Children is not filled
        /// here, so the result has no child folders until a caller adds them.
        /// </summary>
        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(BoxFolderItem boxFolder)
        {
            PluginWeb_Folder folder = new PluginWeb_Folder();
            folder.ID = boxFolder.GetId();
            folder.Name = boxFolder.GetName();
            folder.ParentID = boxFolder.GetParentId();
            folder.HasWritePermission = boxFolder.GetHasWritePermission();
            // A null metadata list from the source becomes an empty list, matching the
            // empty-not-null default the fields start with.
            folder.RequiredDrawingMetaData = boxFolder.GetRequiredDrawingMetaData() ?? new List<EntityId>();
            folder.RequiredModelMetaData = boxFolder.GetRequiredModelMetaData() ?? new List<EntityId>();
            return folder;
        }
    }
    internal class PluginWeb_LevelCreation : PluginWeb_LevelDataShared
    {
        private string _sourceModelFileName;
        private bool _isExisting;
        public string SourceModelFileName { get => _sourceModelFileName; set => _sourceModelFileName = value; }
        public bool IsExisting { get => _isExisting; set => _isExisting = value; }
    }
    internal class PluginWeb_LevelDataShared : Plugin_AbstractData
    {
        private bool _isEnabled;
        private bool _isChosenForExport;
        private double _elevation;
        /// <summary>
        /// Unlike the list fields in PluginWeb_Folder, this list has no initializer and stays null
        /// until set.
        /// </summary>
        private List<string> _sourceGuids;
        public bool IsEnabled { get => _isEnabled; set => _isEnabled = value; }
        public bool IsChosenForExport { get => _isChosenForExport; set => _isChosenForExport = value; }
        public double Elevation { get => _elevation; set => _elevation = value; }
        public List<string> SourceGuids { get => _sourceGuids; set => _sourceGuids = value; }
    }
    internal class PluginWeb_LevelMapping : PluginWeb_LevelDataShared
    {
        private BoxCad.BoxPropertyDropdown _calbedexLevels;
        private string _newLevelName;
        private CalbedexLevelItem _selectedCalbedexLevel;
        private bool _isMappedInitially;
        public PluginWeb_LevelMapping(BoxLevel level)
        {
            Name = level.Name;
            Guid = level.Guid;
            Elevation = level.GetElevation();
            SourceGuids = level.SourceGuids;
            // The dropdown of level choices gets no options from the constructor and stays null
            // until a caller assigns it.
            CalbedexLevels = null;
            SelectedCalbedexLevel = level.SelectedCalbedexLevel;
            // Records the mapping state at construction time; later changes to
            // SelectedCalbedexLevel do not update it.
            IsMappedInitially = level.IsMapped();
            // Export choice is the inverse of the level's exclusion flag: a level excluded from
            // export starts with IsChosenForExport false.
            IsChosenForExport = !level.IsExcludedFromExport();
            // Every new mapping starts disabled, whatever the state of the source level.
            IsEnabled = false;
        }
        public BoxCad.BoxPropertyDropdown CalbedexLevels { get => _calbedexLevels; set => _calbedexLevels = value; }
        public string NewLevelName { get => _newLevelName; set => _newLevelName = value; }
        public CalbedexLevelItem SelectedCalbedexLevel { get => _selectedCalbedexLevel; set => _selectedCalbedexLevel = value; }
        public bool IsMappedInitially { get => _isMappedInitially; set => _isMappedInitially = value; }
    }
}
