/*
 * Holds one project's settings as a plain property bag. Each public property reads and writes its
 * own private backing field with no checks, conversion or shared state, so calls can come in any
 * order and a read returns exactly what was last assigned. Fields that are never set keep language
 * defaults: null for the strings, lists and Nullable IDs, false for the flags, and the zero value
 * of each enum. The last four properties carry DataMember with IsRequired=false, which marks them
 * as members a payload may leave out.
 */
namespace Calbedex.Plugins.Core.RPC {
    using System;
    using System.ServiceModel;
    using System.Collections.Generic;
    
    
    public class PluginProjectSetting {
        
        private string projectNameField;
        
        /// <summary>
        /// Nullable, so a setting with no project ID can be told apart from every real ID value. It
        /// reads as null until assigned.
        /// </summary>
        private System.Nullable<aix> projectIDField;
        
        private System.Nullable<int> siteRightIDField;
        
        private System.Nullable<int> siteIDField;
        
        /// <summary>
        /// The getter hands out this same list reference, so adding to CADRights changes this
        /// object's state. It stays null unless assigned, so callers must check it before
        /// iterating.
        /// </summary>
        private System.Collections.Generic.List<CADModulesEnum> cadRightsField;
        
        private System.Collections.Generic.List<ApplicationTypeEnum> applicationTypeField;
        
        /// <summary>
        /// Like the other bool flags, this starts false, so an unset flag cannot be told apart from
        /// one that was explicitly set to false.
        /// </summary>
        private bool isFavoritedField;
        
        private string photoURLField;
        
        private bool isBlockedField;
        
        private bool mfaRequiredField;

        /// <summary>
        /// When unset, this holds the enum's zero value. That value need not be a named member of
        /// FieldLevelEnum, and the same holds for BoxLevel below.
        /// </summary>
        private FieldLevelEnum fieldLevelField;

        private BoxLevelEnum boxLevelField;
        
        private bool hasFolderAccessField;

        public string ProjectName {
            get {
                return this.projectNameField;
            }
            set {
                this.projectNameField = value;
            }
        }
        
        public System.Nullable<aix> ProjectID {
            get {
                return this.projectIDField;
            }
            set {
                this.projectIDField = value;
            }
        }
        
        public System.Nullable<int> SiteRightID {
            get {
                return this.siteRightIDField;
            }
            set {
                this.siteRightIDField = value;
            }
        }
        
        public System.Nullable<int> SiteID {
            get {
                return this.siteIDField;
            }
            set {
                this.siteIDField = value;
            }
        }
        
        public System.Collections.Generic.List<CADModulesEnum> CADRights {
            get {
                return this.cadRightsField;
            }
            set {
                this.cadRightsField = value;
            }
        }
        
        public System.Collections.Generic.List<ApplicationTypeEnum> ApplicationType {
            get {
                return this.applicationTypeField;
            }
            set {
                this.applicationTypeField = value;
            }
        }
        
        public bool IsFavorited {
            get {
                return this.isFavoritedField;
            }
            set {
                this.isFavoritedField = value;
            }
        }
        
        public string PhotoURL {
            get {
                return this.photoURLField;
            }
            set {
                this.photoURLField = value;
            }
        }
        
        public bool IsBlocked {
            get {
                return this.isBlockedField;
            }
            set {
                this.isBlockedField = value;
            }
        }

        /// <summary>
        /// A payload that omits this optional member leaves the field at false, the same as an
        /// explicit false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public bool MFARequired {
            get {
                return this.mfaRequiredField;
            }
            set {
                this.mfaRequiredField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public FieldLevelEnum FieldLevel {
            get {
                return this.fieldLevelField;
            }
            set {
                this.fieldLevelField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public BoxLevelEnum BoxLevel {
            get {
                return this.boxLevelField;
            }
            set {
                this.boxLevelField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public bool HasFolderAccess {
            get {
                return this.hasFolderAccessField;
            }
            set {
                this.hasFolderAccessField = value;
            }
        }
    }
}
