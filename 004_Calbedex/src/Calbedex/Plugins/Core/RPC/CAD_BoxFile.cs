using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Class representing a CAD Box file meta data for use with CAD upload components
    /// </summary>
    public class CAD_BoxFile
    {
        /// <summary>
        /// Backs Name; it stays null until set, and no property here checks for an empty or null
        /// name.
        /// </summary>
        private string name;

        private string existingBoxName;

        [DataMember(IsRequired = false)]
        public string ExistingBoxName
        {
            get { return existingBoxName; }
            set { existingBoxName = value; }
        }

        private string externalID;
        /// <summary>
        /// Stays null until set, which leaves the file not linked to an existing master.
        /// </summary>
        private bln? masterID;

        private bln? areaFileID;

        [DataMember(IsRequired = false)]
        public bln? AreaFileID
        {
            get { return areaFileID; }
            set { areaFileID = value; }
        }

        private bln? folderID;
        private string version;
        /// <summary>
        /// Defaults to false, so a new instance counts as a reference file until ModelFile is set.
        /// </summary>
        private bool modelFile;

        private string assetTypeName;

        /// <summary>
        /// Null until assigned; callers must set a list before adding to Properties.
        /// </summary>
        private List<CAD_BoxProperty> properties;

        /// <summary>
        /// Defaults to false, so a status code is not required unless this is set.
        /// </summary>
        private bool statusCodeRequired;

        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired
        {
            get { return statusCodeRequired; }
            set { statusCodeRequired = value; }
        }

        /// <summary>
        /// Holds the status choices as ID/text pairs; it is null until assigned, not empty.
        /// </summary>
        private List<KeyValueRPC_IDString> selectableStatusKeyValues;

        [DataMember(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues
        {
            get { return selectableStatusKeyValues; }
            set { selectableStatusKeyValues = value; }
        }
        /// <summary>
        /// Stays null until a status is chosen; nothing here checks it against
        /// SelectableStatusKeyValues.
        /// </summary>
        private bln? selectedStatusId;

        [DataMember(IsRequired = false)]
        public bln? SelectedStatusID
        {
            get { return selectedStatusId; }
            set { selectedStatusId = value; }
        }

        private string path;
        /// <summary>
        /// Both dropdown references are shared, not copied, so edits made through them reach every
        /// holder of the same object.
        /// </summary>
        private CAD_Dropdown assetTypeDropdown;
        private CAD_Dropdown statusDropdown;

        /// <summary>
        /// The name of the file (or folder)
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// The external ID of the file
        /// </summary>
        public string ExternalID
        {
            get
            {
                return externalID;
            }

            set
            {
                externalID = value;
            }
        }

        /// <summary>
        /// The master of the existing Calbedex item to overwrite with this file
        /// </summary>
        public bln? MasterID
        {
            get
            {
                return masterID;
            }

            set
            {
                masterID = value;
            }
        }

        /// <summary>
        /// Specifies which Parent folder this file or folder should be situated in - This should be null for existing files
        /// </summary>
        public bln? FolderID
        {
            get
            {
                return folderID;
            }

            set
            {
                folderID = value;
            }
        }

        /// <summary>
        /// The version of the file
        /// </summary>
        public string Version
        {
            get
            {
                return version;
            }

            set
            {
                version = value;
            }
        }

        /// <summary>
        /// Specifies whether this file is a model file or just a reference - Reference files read the model data but do not upload any model data to Calbedex - Calbedex files are model file and will upload the model to Calbedex
        /// </summary>
        public bool ModelFile
        {
            get
            {
                return modelFile;
            }

            set
            {
                modelFile = value;
            }
        }

        /// <summary>
        /// The name of the asset type
        /// </summary>
        public string AssetTypeName
        {
            get
            {
                return assetTypeName;
            }

            set
            {
                assetTypeName = value;
            }
        }

        /// <summary>
        /// CAD Properties for the file
        /// </summary>
        public List<CAD_BoxProperty> Properties
        {
            get
            {
                return properties;
            }

            set
            {
                properties = value;
            }
        }

        /// <summary>
        /// The path of the file
        /// </summary>
        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                path = value;
            }
        }

        /// <summary>
        /// Reference object to access the asset type dropdown and its entries and add new entries to it
        /// </summary>
        public CAD_Dropdown AssetTypeDropdown
        {
            get
            {
                return assetTypeDropdown;
            }

            set
            {
                assetTypeDropdown = value;
            }
        }

        /// <summary>
        /// Reference object to access the status dropdown and its entries and add new entries to it
        /// </summary>
        public CAD_Dropdown StatusDropdown
        {
            get
            {
                return statusDropdown;
            }

            set
            {
                statusDropdown = value;
            }
        }
    }
}
