/*
 * Carries one file's data for a box upload: its name, path, ids, version, asset type, property
 * values and status choices. All of these are plain get/set properties with no checks, so any of
 * them may be null or left at its default.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxFile
    {
        string fileName;
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get; set; }
        /// <summary>
        /// Name reads and writes the fileName field, so the two always hold the same value.
        /// </summary>
        public string Name { get => fileName; set => fileName = value; }
        string externalID;
        public string ExternalID { get => externalID; set => externalID = value; }
        /// <summary>
        /// MasterID, AreaFileID and FolderID are nullable, so when left unset they read as null
        /// rather than 0, and readers must check HasValue first.
        /// </summary>
        int? masterID;
        public int? MasterID { get => masterID; set => masterID = value; }

        [DataMember(IsRequired = false)]
        public int? AreaFileID { get; set; }

        int? folderID;
        public int? FolderID { get => folderID; set => folderID = value; }
        string version;
        public string Version { get => version; set => version = value; }
        bool modelFile;
        public bool ModelFile { get => modelFile; set => modelFile = value; }
        string assetTypeName;
        public string AssetTypeName { get => assetTypeName; set => assetTypeName = value; }
        /// <summary>
        /// The setter stores the list reference itself, so any later change the caller makes to
        /// that list also shows up here.
        /// </summary>
        List<CAD_BoxProperty> properties;
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }
        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get ; set ; }
        [DataMember(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get; set; }
        [DataMember(IsRequired = false)]
        public int? SelectedStatusID { get; set; }
        string path;
        public string Path { get => path; set => path = value; }
        public CAD_Dropdown AssetTypeDropdown { get; set; }
        public CAD_Dropdown StatusDropdown { get; set; }
    }
}
