/*
 * Plain data holders that carry upload information between the plugin's upload UI and its RPC
 * layer. A folder node is filled from a BoxCADFolder, and its Children list forms a folder tree.
 * PluginWeb_Property is built from a CAD_BoxProperty with From, edited, and turned back into a
 * BoxCADProperty by ToBoxCADProperty, which folds the typed value into a single string. Level data
 * pairs a native level with a chosen Calbedex level for mapping. The export settings write the
 * view display choice into the user configuration only when HandleSettings is called.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Calbedex.Plugins.Core.Config;
    using Calbedex.Plugins.Core.RPC;
    using Calbedex.Plugins.Core.Shared.Models;
    using Calbedex.Plugins.Core.Sources.Enums;
    using Property = Calbedex.Plugins.Core.RPC.BoxCADProperty;

    /// <summary>
    ///     Describes a folder in the Plugin web. This data size and complexity must be minimal to allow it to be transferred
    ///     via WCF. Manually avoided dependency injected types as much as possible.
    /// </summary>
    internal class PluginWeb_Folder {
#region Fields

        private EntityId _id;
        private string _name;
        private EntityId? _parentID;
        private bool _hasWritePermission;
        /// <summary>
        /// Children and the two metadata lists start empty, so a folder made with the default
        /// constructor can be read without null checks; the setters can still assign null.
        /// </summary>
        private List<PluginWeb_Folder> _children = new List<PluginWeb_Folder>();
        private List<EntityId> _requiredDrawingMetaData = new List<EntityId>();
        private List<EntityId> _requiredModelMetaData = new List<EntityId>();

        public PluginWeb_Folder() { }

#endregion

#region Properties

        public EntityId ID {
            get { return _id; }
            set { _id = value; }
        }

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        public EntityId? ParentID {
            get { return _parentID; }
            set { _parentID = value; }
        }

        public bool HasWritePermission {
            get { return _hasWritePermission; }
            set { _hasWritePermission = value; }
        }

        public List<PluginWeb_Folder> Children {
            get { return _children; }
            set { _children = value; }
        }

        public List<EntityId> RequiredDrawingMetaData {
            get { return _requiredDrawingMetaData; }
            set { _requiredDrawingMetaData = value; }
        }

        public List<EntityId> RequiredModelMetaData {
            get { return _requiredModelMetaData; }
            set { _requiredModelMetaData = value; }
        }

#endregion

#region Public methods

        /// <summary>
        /// Copies the scalar fields and substitutes new empty lists when the source metadata lists
        /// are null. Children is left as the empty default, so the tree has to be built by adding
        /// nodes after conversion.
        /// </summary>
        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(BoxCADFolder boxFolder) {
            return new PluginWeb_Folder {
                ID = boxFolder.ID,
                Name = boxFolder.Name,
                ParentID = boxFolder.ParentID,
                HasWritePermission = boxFolder.HasWritePermission,
                RequiredDrawingMetaData = boxFolder.RequiredDrawingMetadata ?? new List<EntityId>(),
                RequiredModelMetaData = boxFolder.RequiredModelMetadata ?? new List<EntityId>()
            };
        }

#endregion
    }

    /// <summary>
    ///     Contains data about a native file and a corresponding map level in Calbedex Box. For example a Revit level naed
    ///     "Level 1" and a Calbedex Box Level named "Lvl_01".
    /// </summary>
    internal class PluginWeb_LevelData : Plugin_AbstractData {
        /// <summary>
        /// The class holds no logic of its own; nothing here keeps SelectedCalbedexLevel,
        /// NewLevelName and the mapping flags consistent with each other, so callers set them
        /// together.
        /// </summary>
        private double _elevation;
        private List<string> _viewGuids;
        private CAD_Dropdown _calbedexLevels;
        private string _newLevelName;
        private CalbedexLevel _selectedCalbedexLevel;
        private bool _isMappedInitially;
        private bool _noLevelMappingSelected;
        private bool _isLevelMappable;

        /// <summary>
        ///     Elevation for the level.
        /// </summary>
        public double Elevation {
            get { return _elevation; }
            set { _elevation = value; }
        }

        /// <summary>
        ///     Reference to Revit view guids that are on the specific level.
        /// </summary>
        public List<string> ViewGuids {
            get { return _viewGuids; }
            set { _viewGuids = value; }
        }

        /// <summary>
        ///     Contains all the levels with maping data for the specific file.
        /// </summary>
        public CAD_Dropdown CalbedexLevels {
            get { return _calbedexLevels; }
            set { _calbedexLevels = value; }
        }

        public string NewLevelName {
            get { return _newLevelName; }
            set { _newLevelName = value; }
        }

        public CalbedexLevel SelectedCalbedexLevel {
            get { return _selectedCalbedexLevel; }
            set { _selectedCalbedexLevel = value; }
        }

        public bool IsMappedInitially {
            get { return _isMappedInitially; }
            set { _isMappedInitially = value; }
        }

        public bool NoLevelMappingSelected {
            get { return _noLevelMappingSelected; }
            set { _noLevelMappingSelected = value; }
        }

        public bool IsLevelMappable {
            get { return _isLevelMappable; }
            set { _isLevelMappable = value; }
        }
    }

    public class PluginWeb_Property {
        /// <summary>
        /// A public field rather than a property. From never sets it and CopySharedValues never
        /// copies it, so it stays false unless assigned directly.
        /// </summary>
        public bool IsFontSubtle;

        /// <summary>
        /// EditableReason is reset to an empty string and IsRequired to false instead of being read
        /// from the source. DoubleClickToEdit and AdditionalText keep their defaults. The first
        /// three can be carried over afterwards from another instance with CopySharedValues.
        /// </summary>
        public static PluginWeb_Property From(CAD_BoxProperty boxProperty) {
            return new PluginWeb_Property {
                PropertyName = boxProperty.PropertyName,
                IsEditable = boxProperty.IsEditable,
                PropertyDefinitionMasterID = boxProperty.PropertyDefinitionMasterID,
                PropertyType = boxProperty.PropertyType,
                TextValue = boxProperty.TextValue,
                DateTimeValue = boxProperty.DateTimeValue,
                DropdownValue = boxProperty.DropdownValue,
                RequiredForAssetTypes = boxProperty.RequiredForAssetTypes,
                EditableReason = String.Empty,
                IsRequired = false
            };
        }

        /// <summary>
        /// Folds the typed value into DummyString. An Enum becomes the display value of the
        /// selected dropdown entry, or an empty string when no entry is selected. A Date becomes
        /// its tick count as a decimal string; for example, midnight on 1 January 0001 gives "0",
        /// and a missing date gives an empty string. DropdownValues receives the display value of
        /// every entry, or an empty list when there is no dropdown. DummyDateTime is passed through
        /// unchanged.
        /// </summary>
        public static Property ToBoxCADProperty(PluginWeb_Property pluginProperty) {
            // TextValue is the starting point, and it remains the result for Text and for any type
            // the switch does not handle.
            var dummyString = pluginProperty.TextValue;

            switch (pluginProperty.PropertyType) {
                case PropertyTypeEnum.Enum:
                    dummyString = pluginProperty.DropdownValue.SelectedEntry?.DisplayValue ?? String.Empty;
                    break;
                case PropertyTypeEnum.Date:
                    dummyString = pluginProperty.DateTimeValue.HasValue
                                      ? pluginProperty.DateTimeValue.Value.Ticks.ToString()
                                      : String.Empty;
                    break;
                default:

                    // Text legitimately reaches this default branch. Only other unhandled types
                    // are logged, and they still fall back to TextValue.
                    if (pluginProperty.PropertyType != PropertyTypeEnum.Text) {
                        Logger.Error(String.Format(Strings.Raw_NotAvailable, pluginProperty.PropertyType), null);
                    }

                    break;
            }

            return new Property {
                PropertyDefinitionMasterID = pluginProperty.PropertyDefinitionMasterID,
                PropertyName = pluginProperty.PropertyName,
                PropertyType = pluginProperty.PropertyType,
                DropdownValues = pluginProperty
                                 .DropdownValue?.Entries.Select(entry => entry.DisplayValue)
                                 .ToList() ?? new List<string>(),
                DummyDateTime = pluginProperty.DateTimeValue,
                DummyString = dummyString
            };
        }

        /// <summary>
        /// Copies editability, requirement and type metadata onto the target. The target's name and
        /// its text, date and dropdown values stay untouched, and AdditionalText and IsFontSubtle
        /// are not copied.
        /// </summary>
        public static void CopySharedValues(PluginWeb_Property from, PluginWeb_Property to) {
            to.EditableReason = from.EditableReason;
            to.IsEditable = from.IsEditable;
            to.DoubleClickToEdit = from.DoubleClickToEdit;
            to.PropertyDefinitionMasterID = from.PropertyDefinitionMasterID;
            to.PropertyType = from.PropertyType;
            to.RequiredForAssetTypes = from.RequiredForAssetTypes;
            to.IsRequired = from.IsRequired;
        }

        public string PropertyName { get; set; }

        public bool IsRequired { get; set; }

        public bool IsEditable { get; set; }

        public bool DoubleClickToEdit { get; set; }

        public EntityId PropertyDefinitionMasterID { get; set; }

        public PropertyTypeEnum PropertyType { get; set; }

        public string TextValue { get; set; }

        public DateTime? DateTimeValue { get; set; }

        public CAD_Dropdown DropdownValue { get; set; }

        public List<AssetTypeEnum> RequiredForAssetTypes { get; set; }

        public string EditableReason { get; set; }

        public string AdditionalText { get; set; }

        /// <summary>
        /// Returns the same value as PropertyDefinitionMasterID.
        /// </summary>
        public EntityId GetProperty() => PropertyDefinitionMasterID;
    }

    internal class PluginWeb_UploadComponentInfo {
        /// <summary>
        /// Groups the layout, the files to upload and the LastUploadedFiles strings into one object
        /// for the upload view; the lists are not initialised here and can be null.
        /// </summary>
        public PluginWeb_UploadLayout Layout { get; set; }

        public List<PluginWeb_File> UploadFiles { get; set; }

        public List<String> LastUploadedFiles { get; set; }
    }

    internal class PluginWeb_UploadExportSettings {
        public string LogMessage { get; set; }

        public bool DisplayViews { get; set; }

        /// <summary>
        /// Writes DisplayViews into the user's ShowViewsInUI setting. Until this runs, changing
        /// DisplayViews has no effect on the configuration, and LogMessage plays no part in it.
        /// </summary>
        public void HandleSettings() {
            UserConfig.SetProperty<bool>(config => config.ShowViewsInUI, DisplayViews);
        }
    }
}
