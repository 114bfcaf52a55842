/*
 * Holds one project's settings as plain get/set properties over private fields, with no logic,
 * validation or rules linking one property to another, so callers fill and read it freely.
 * Nullable IDs tell "not supplied" apart from zero. The two lists start empty rather than null.
 * The later properties carry DataMember attributes with IsRequired set to false.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class PluginProjectSetting
    {
        private string _projectName;

        public string ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }

        /// <summary>
        /// Null when no project ID is given; a value of 0 is a distinct, set value.
        /// </summary>
        private long? _projectId;

        public long? ProjectID
        {
            get { return _projectId; }
            set { _projectId = value; }
        }

        private int? _SiteRightId;

        public int? SiteRightID
        {
            get { return _SiteRightId; }
            set { _SiteRightId = value; }
        }

        private int? _SiteId;

        public int? SiteID
        {
            get { return _SiteId; }
            set { _SiteId = value; }
        }

        /// <summary>
        /// Starts as an empty list, so a new instance can be enumerated without a null check. The
        /// setter still accepts null and replaces the whole list, and nothing filters out duplicate
        /// entries.
        /// </summary>
        private List<CADModulesEnum> _cadRights = new List<CADModulesEnum>();
        public List<CADModulesEnum> CADRights
        {
            get { return _cadRights; }
            set { _cadRights = value; }
        }

        /// <summary>
        /// Works like the CAD rights list: empty by default, and the setter can replace it with
        /// null or any other list.
        /// </summary>
        private List<ApplicationTypeEnum> _appType = new List<ApplicationTypeEnum>();
        public List<ApplicationTypeEnum> ApplicationType
        {
            get { return _appType; }
            set { _appType = value; }
        }

        private bool _isFavorited;
        public bool IsFavorited
        {
            get { return _isFavorited; }
            set { _isFavorited = value; }
        }

        private string _photoURL;
        public string PhotoURL
        {
            get { return _photoURL; }
            set { _photoURL = value; }
        }

        /// <summary>
        /// A plain bool, so an instance that never sets it reads false.
        /// </summary>
        private bool _isBlocked;
        public bool IsBlocked
        {
            get { return _isBlocked; }
            set { _isBlocked = value; }
        }

        private bool _mFARequired;

        [DataMember(IsRequired = false)]
        public bool MFARequired
        {
            get => _mFARequired;
            set => _mFARequired = value;
        }

        private FieldLevelEnum _fieldLevel;

        [DataMember(IsRequired = false)]
        public FieldLevelEnum FieldLevel
        {
            get => _fieldLevel;
            set => _fieldLevel = value;
        }

        private BoxLevelEnum _boxLevel;

        [DataMember(IsRequired = false)]
        public BoxLevelEnum BoxLevel
        {
            get => _boxLevel;
            set => _boxLevel = value;
        }

        private bool _hasFolderAccess;

        [DataMember(IsRequired = false)]
        public bool HasFolderAccess
        {
            get => _hasFolderAccess;
            set => _hasFolderAccess = value;
        }
    }
}
