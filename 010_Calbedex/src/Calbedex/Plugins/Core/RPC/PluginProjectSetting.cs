/*
 * Holds one project's settings for a plugin as mutable properties, each backed by a private field
 * and read or written with no checks or side effects. The identifiers are nullable, so a missing
 * value stays null rather than becoming zero. Each of the two lists is stored and returned as the
 * same instance the caller passed. The last four properties carry DataMemberAttribute with
 * IsRequired set to false, so a data-contract serializer does not demand them in the input, and
 * they keep their defaults when absent.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class PluginProjectSetting
    {
        private string _projectName;
        private long? _projectID;
        private int? _siteRightID;
        private int? _siteID;
        /// <summary>
        /// Starts null rather than empty, so readers must check for null before enumerating either
        /// list.
        /// </summary>
        private List<CADModulesEnum> _cadRights;
        private List<ApplicationTypeEnum> _applicationType;
        /// <summary>
        /// Bool fields default to false, so a new instance reads as not favorited, not blocked and
        /// without folder access until each is set.
        /// </summary>
        private bool _favorited;
        private string _photoURL;
        private bool _blocked;
        private bool _MFARequired;
        private FieldLevelEnum _fieldLevel;
        private BoxLevelEnum _boxLevel;
        private bool _hasFolderAccess;

        public string ProjectName
        {
            get
            {
                return this._projectName;
            }
            set
            {
                this._projectName = value;
            }
        }

        public long? ProjectID
        {
            get
            {
                return this._projectID;
            }
            set
            {
                this._projectID = value;
            }
        }

        public int? SiteRightID
        {
            get
            {
                return this._siteRightID;
            }
            set
            {
                this._siteRightID = value;
            }
        }

        public int? SiteID
        {
            get
            {
                return this._siteID;
            }
            set
            {
                this._siteID = value;
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, so adding or removing entries through it
        /// changes this object, and the setter keeps the caller's list without copying it.
        /// </summary>
        public List<CADModulesEnum> CADRights
        {
            get
            {
                return this._cadRights;
            }
            set
            {
                this._cadRights = value;
            }
        }

        public List<ApplicationTypeEnum> ApplicationType
        {
            get
            {
                return this._applicationType;
            }
            set
            {
                this._applicationType = value;
            }
        }

        public bool IsFavorited
        {
            get
            {
                return this._favorited;
            }
            set
            {
                this._favorited = value;
            }
        }

        public string PhotoURL
        {
            get
            {
                return this._photoURL;
            }
            set
            {
                this._photoURL = value;
            }
        }

        public bool IsBlocked
        {
            get
            {
                return this._blocked;
            }
            set
            {
                this._blocked = value;
            }
        }

        /// <summary>
        /// When this is absent from serialized input it stays false, so a missing value reads the
        /// same as an explicit false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool MFARequired
        {
            get
            {
                return this._MFARequired;
            }
            set
            {
                this._MFARequired = value;
            }
        }

        /// <summary>
        /// An absent value leaves this at default(FieldLevelEnum), the enum value 0; BoxLevel
        /// behaves the same way.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public FieldLevelEnum FieldLevel
        {
            get
            {
                return this._fieldLevel;
            }
            set
            {
                this._fieldLevel = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public BoxLevelEnum BoxLevel
        {
            get
            {
                return this._boxLevel;
            }
            set
            {
                this._boxLevel = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool HasFolderAccess
        {
            get
            {
                return this._hasFolderAccess;
            }
            set
            {
                this._hasFolderAccess = value;
            }
        }
    }
}
