/*
 * Holds one box file record as a mutable set of properties, each backed by a private field with no
 * validation, conversion or change notification. Nothing is initialised, so string, list, dropdown
 * and nullable ID members start as null and the two bools as false, and readers must check each
 * before use. List and dropdown setters store the reference they are given, so the caller and this
 * object then share the same list or dropdown. Some members overlap but are not kept in step:
 * AssetTypeName with AssetTypeDropdown, and SelectedStatusID with StatusDropdown and
 * SelectableStatusKeyValues.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxFile
    {
        private string _name;
        private string _existingBoxName;
        private string _externalId;
        private EntityId? _masterId;
        private EntityId? _areaFileId;
        private EntityId? _folderId;
        private string _version;
        private bool _modelFile;
        private string _assetTypeName;
        private List<CAD_BoxProperty> _properties;
        private bool _statusCodeRequired;
        private List<KeyValueRPC_IDString> _selectableStatusKeyValues;
        private EntityId? _selectedStatusId;
        private string _path;
        private CAD_Dropdown _assetTypeDropdown;
        private CAD_Dropdown _statusDropdown;

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// The DataMember attribute declares this member optional (IsRequired = false); an object
        /// where it was never set keeps null here.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string ExistingBoxName
        {
            get
            {
                return _existingBoxName;
            }

            set
            {
                _existingBoxName = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return _externalId;
            }

            set
            {
                _externalId = value;
            }
        }

        public EntityId? MasterID
        {
            get
            {
                return _masterId;
            }

            set
            {
                _masterId = value;
            }
        }

        /// <summary>
        /// An optional data member like ExistingBoxName; MasterID and FolderID do not carry the
        /// attribute, but this one does, and it stays null unless assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public EntityId? AreaFileID
        {
            get
            {
                return _areaFileId;
            }

            set
            {
                _areaFileId = value;
            }
        }

        public EntityId? FolderID
        {
            get
            {
                return _folderId;
            }

            set
            {
                _folderId = value;
            }
        }

        public string Version
        {
            get
            {
                return _version;
            }

            set
            {
                _version = value;
            }
        }

        public bool ModelFile
        {
            get
            {
                return _modelFile;
            }

            set
            {
                _modelFile = value;
            }
        }

        public string AssetTypeName
        {
            get
            {
                return _assetTypeName;
            }

            set
            {
                _assetTypeName = value;
            }
        }

        /// <summary>
        /// This list is a separate member from CAD_BoxUploadData.Properties; nothing here copies or
        /// merges items between the two.
        /// </summary>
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

        /// <summary>
        /// An optional data member that reads false when never set. The flag is only stored: the
        /// setter does not check that SelectedStatusID has a value when it is true.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool StatusCodeRequired
        {
            get
            {
                return _statusCodeRequired;
            }

            set
            {
                _statusCodeRequired = value;
            }
        }

        /// <summary>
        /// An optional data member; its entries are not checked for duplicate keys, and
        /// SelectedStatusID is not checked against them.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues
        {
            get
            {
                return _selectableStatusKeyValues;
            }

            set
            {
                _selectableStatusKeyValues = value;
            }
        }

        /// <summary>
        /// An optional data member that stays null until assigned, and any EntityId is accepted as
        /// given.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public EntityId? SelectedStatusID
        {
            get
            {
                return _selectedStatusId;
            }

            set
            {
                _selectedStatusId = value;
            }
        }

        public string Path
        {
            get
            {
                return _path;
            }

            set
            {
                _path = value;
            }
        }

        public CAD_Dropdown AssetTypeDropdown
        {
            get
            {
                return _assetTypeDropdown;
            }

            set
            {
                _assetTypeDropdown = value;
            }
        }

        public CAD_Dropdown StatusDropdown
        {
            get
            {
                return _statusDropdown;
            }

            set
            {
                _statusDropdown = value;
            }
        }
    }
}
