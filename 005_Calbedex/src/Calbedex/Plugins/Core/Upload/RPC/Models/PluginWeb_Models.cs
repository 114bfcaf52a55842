/*
 * Plain data holders for the upload UI. They describe a tree of sidebar items, the layout options
 * and file lists for the upload component, export settings, and a pairing of a file GUID with a
 * key-value object. PluginWeb_UploadSideBar holds the root PluginWeb_TreeItem entries, and each
 * item nests further items through Children, so a tree of any depth is built by filling those
 * lists. PluginWeb_UploadComponentInfo groups a PluginWeb_UploadLayout with the files to upload
 * and the last uploaded file names. Apart from the computed FileCount, only
 * PluginWeb_UploadExportSettings does anything beyond storing values: it passes its DisplayViews
 * flag to the user config.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using Client = Calbedex.Plugins.Core.Client.Shared.Models;
using Config = Calbedex.Plugins.Core.Config.UserConfig;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    // classes used to communicate with the plugin JS client (parse to JSon)
    internal class PluginWeb_TreeItem
    {
        /// <summary>
        /// An item is linked to its parent in two ways, by sitting in the parent's Children and by
        /// ParentId, and nothing in this class keeps the two consistent.
        /// </summary>
        private string _id;
        private string _parentId;
        private string _label;
        private string _rightSideLabel;
        private string _rightSideIcon;
        private string _rightSideIconColor;
        private string _rightSideIconToolTip;
        private string _iconClass;
        private bool _isHeader;
        private bool _isFolder;
        private bool _startExpanded;
        private bool _isHidden;
        private bool _isSelected;
        private bool _isIndeterminate;
        private bool _notSelectable;
        private bool _isNotExpandable;
        /// <summary>
        /// Starts as an empty list, so children can be added to a new item at once and FileCount
        /// returns 0 rather than failing.
        /// </summary>
        private List<PluginWeb_TreeItem> _children = new List<PluginWeb_TreeItem>();

        public string Id { get => _id; set => _id = value; }
        public string ParentId { get => _parentId; set => _parentId = value; }
        public string Label { get => _label; set => _label = value; }
        // This text will appear on the right side of the label. For example, this could be the number of files in a folder
        public string RightSideLabel { get => _rightSideLabel; set => _rightSideLabel = value; }
        // this icon will appear on the right side of the label. It should be used to visualize State, such as "UploadError"
        public string RightSideIcon { get => _rightSideIcon; set => _rightSideIcon = value; }
        public string RightSideIconColor { get => _rightSideIconColor; set => _rightSideIconColor = value; }
        public string RightSideIconToolTip { get => _rightSideIconToolTip; set => _rightSideIconToolTip = value; }
        // class of the icon, however the assets for these icons must be supplied by the host application
        public string IconClass { get => _iconClass; set => _iconClass = value; }

        public bool IsHeader { get => _isHeader; set => _isHeader = value; }
        public bool IsFolder { get => _isFolder; set => _isFolder = value; }
        public bool StartExpanded { get => _startExpanded; set => _startExpanded = value; }
        public bool IsHidden { get => _isHidden; set => _isHidden = value; }
        public bool IsSelected { get => _isSelected; set => _isSelected = value; }
        // Check box will be in a indeterminate state
        public bool IsIndeterminate { get => _isIndeterminate; set => _isIndeterminate = value; }
        public bool NotSelectable { get => _notSelectable; set => _notSelectable = value; }
        public bool IsNotExpandable { get => _isNotExpandable; set => _isNotExpandable = value; }

        public List<PluginWeb_TreeItem> Children { get => _children; set => _children = value; }
        /// <summary>
        /// Counts only direct children, folders included, not nested descendants; an item with two
        /// subfolders holding five files each gives 2.
        /// </summary>
        public int FileCount => Children.Count;
    }

    internal class PluginWeb_UploadComponentInfo
    {
        /// <summary>
        /// Unlike the lists in PluginWeb_UploadLayout, these fields have no initializer, so Layout,
        /// UploadFiles and LastUploadedFiles stay null until assigned.
        /// </summary>
        private PluginWeb_UploadLayout _layout;
        private List<PluginWeb_File> _files;
        private List<string> _lastUploadedFiles;

        public PluginWeb_UploadLayout Layout { get => _layout; set => _layout = value; }
        public List<PluginWeb_File> UploadFiles { get => _files; set => _files = value; }
        public List<string> LastUploadedFiles { get => _lastUploadedFiles; set => _lastUploadedFiles = value; }
    }


    internal class PluginWeb_UploadLayout
    {
        /// <summary>
        /// Both lists start empty, so a layout with no custom columns or buttons yields empty lists
        /// rather than null.
        /// </summary>
        private List<PluginWeb_CustomColumn> _customColumns = new List<PluginWeb_CustomColumn>();
        private List<PluginWeb_CustomButton> _customButtons = new List<PluginWeb_CustomButton>();
        private bool _showSplashScreen;
        private bool _display3DViews;
        private bool _displayViewSlider;

        public List<PluginWeb_CustomColumn> CustomColumns { get => _customColumns; set => _customColumns = value; }
        public List<PluginWeb_CustomButton> CustomButtons { get => _customButtons; set => _customButtons = value; }
        public bool ShowSplashScreen { get => _showSplashScreen; set => _showSplashScreen = value; }
        /// <summary>
        /// DisplayViews reads and writes the _display3DViews field.
        /// </summary>
        public bool DisplayViews { get => _display3DViews; set => _display3DViews = value; }
        public bool DisplayViewSlider { get => _displayViewSlider; set => _displayViewSlider = value; }
    }

    internal class PluginWeb_UploadExportSettings
    {
        private string _logMessage;
        private bool _displayViews;

        //Log message passed back to host application after export
        public string LogMessage { get => _logMessage; set => _logMessage = value; }
        public bool DisplayViews { get => _displayViews; set => _displayViews = value; }

        /// <summary>
        /// Hands Config.SetProperty a lambda that selects ShowViewsInUI together with the current
        /// DisplayViews value; LogMessage is left untouched and nothing is returned.
        /// </summary>
        public void HandleSettings()
        {
            Config.SetProperty<bool>(u => u.ShowViewsInUI, DisplayViews);
        }
    }

    internal class PluginWeb_UploadSideBar
    {
        /// <summary>
        /// Starts empty; each entry is a root of the sidebar tree, with deeper levels held in the
        /// items' own Children lists.
        /// </summary>
        private List<PluginWeb_TreeItem> _items = new List<PluginWeb_TreeItem>();

        public List<PluginWeb_TreeItem> TreeItems { get => _items; set => _items = value; }
    }

    internal class PropertyValueForFile
    {
        /// <summary>
        /// Both fields are readonly and set only in the constructor, so an instance cannot be
        /// pointed at another file or object after creation; neither argument is checked for null.
        /// </summary>
        private readonly string _fileGuid;
        private readonly Client.KeyValueRpc_IdObject _keyValueRpcIdObject;

        public PropertyValueForFile(string fileGuid, Client.KeyValueRpc_IdObject keyValueRPC_IDObject)
        {
            _fileGuid = fileGuid;
            _keyValueRpcIdObject = keyValueRPC_IDObject;
        }

        public string FileGuid => _fileGuid;
        public Client.KeyValueRpc_IdObject KeyValueRPC_IDObject => _keyValueRpcIdObject;
    }
}
