/*
 * Holds one file's data as a mutable bag of properties for the RPC layer. It covers identity
 * (name, external ID, and nullable master, area-file and folder IDs), version, a model-file flag,
 * asset type, path, a list of CAD_BoxProperty values, and status selection. Asset type and status
 * each appear in more than one form: a name or ID-keyed list, and a CAD_Dropdown. No logic runs
 * here and nothing keeps those forms in step, so callers own validation and consistency.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxFile
    {
        private string name;
        private string existingBoxName;
        private string externalID;
        /// <summary>
        /// The three IDs are nullable, so an unset ID stays null rather than reading as 0.
        /// </summary>
        private long? masterID;
        private long? areaFileID;
        private long? folderID;
        private string version;
        private bool modelFile;
        private string assetTypeName;
        /// <summary>
        /// Null until assigned; the getter hands out this same list reference, so edits made
        /// through it change this object.
        /// </summary>
        private List<CAD_BoxProperty> properties;
        private bool statusCodeRequired;
        /// <summary>
        /// Each entry's Key is a long, the same type as SelectedStatusID, but nothing here checks
        /// that the selected ID appears in this list.
        /// </summary>
        private List<KeyValueRPC_IDString> selectableStatusKeyValues;
        private long? selectedStatusID;
        private string path;
        private CAD_Dropdown assetTypeDropdown;
        private CAD_Dropdown statusDropdown;

        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Unlike the unmarked properties beside it, this one carries DataMember with IsRequired =
        /// false, as do AreaFileID, StatusCodeRequired, SelectableStatusKeyValues and
        /// SelectedStatusID.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get => existingBoxName; set => existingBoxName = value; }
        public string ExternalID { get => externalID; set => externalID = value; }
        public long? MasterID { get => masterID; set => masterID = value; }

        [DataMember(IsRequired = false)]
        public long? AreaFileID { get => areaFileID; set => areaFileID = value; }
        public long? FolderID { get => folderID; set => folderID = value; }
        public string Version { get => version; set => version = value; }
        public bool ModelFile { get => modelFile; set => modelFile = value; }
        public string AssetTypeName { get => assetTypeName; set => assetTypeName = value; }
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }

        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get => statusCodeRequired; set => statusCodeRequired = value; }

        [DataMember(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get => selectableStatusKeyValues; set => selectableStatusKeyValues = value; }

        [DataMember(IsRequired = false)]
        public long? SelectedStatusID { get => selectedStatusID; set => selectedStatusID = value; }

        public string Path { get => path; set => path = value; }

        public CAD_Dropdown AssetTypeDropdown { get => assetTypeDropdown; set => assetTypeDropdown = value; }

        public CAD_Dropdown StatusDropdown { get => statusDropdown; set => statusDropdown = value; }
    }
}
