/*
 * Describes one file for the box upload view: its names, external id, entity ids, version, asset
 * type, editable properties and the choices for status and asset type. Every property passes
 * straight through to a private field with no validation, so lists and dropdowns stay null until
 * assigned. Status appears in several forms: a required flag, a list of selectable key/value
 * pairs, the selected id and StatusDropdown. The class does not keep these consistent with each
 * other.
 */
using System;
using System.Collections.Generic;
using SyreNo.BimEqAssetManager.BimIntegration.Types;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxFile
    {
        string name;
        string existingBoxName;
        string externalID;
        EntityId? masterID;
        EntityId? areaFileID;
        EntityId? folderID;
        string version;
        bool modelFile;
        string assetTypeName;
        List<CAD_BoxProperty> properties;
        bool statusCodeRequired;
        List<KeyValueRPC_IDString> selectableStatusKeyValues;
        EntityId? selectedStatusID;
        string path;
        CAD_Dropdown assetTypeDropdown;
        CAD_Dropdown statusDropdown;

        public string Name { get => name; set => name = value; }
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get => existingBoxName; set => existingBoxName = value; }
        public string ExternalID { get => externalID; set => externalID = value; }
        public EntityId? MasterID { get => masterID; set => masterID = value; }
        [DataMember(IsRequired = false)]
        public EntityId? AreaFileID { get => areaFileID; set => areaFileID = value; }
        public EntityId? FolderID { get => folderID; set => folderID = value; }
        public string Version { get => version; set => version = value; }
        public bool ModelFile { get => modelFile; set => modelFile = value; }
        public string AssetTypeName { get => assetTypeName; set => assetTypeName = value; }
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }
        /// <summary>
        /// StatusCodeRequired defaults to false, so a file whose flag was never set reads as not
        /// needing a status code.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get => statusCodeRequired; set => statusCodeRequired = value; }
        [DataMember(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get => selectableStatusKeyValues; set => selectableStatusKeyValues = value; }
        [DataMember(IsRequired = false)]
        public EntityId? SelectedStatusID { get => selectedStatusID; set => selectedStatusID = value; }
        public string Path { get => path; set => path = value; }
        /// <summary>
        /// Both dropdowns are separate objects, and setting one does not change AssetTypeName or
        /// SelectedStatusID.
        /// </summary>
        public CAD_Dropdown AssetTypeDropdown { get => assetTypeDropdown; set => assetTypeDropdown = value; }
        public CAD_Dropdown StatusDropdown { get => statusDropdown; set => statusDropdown = value; }
    }
}
