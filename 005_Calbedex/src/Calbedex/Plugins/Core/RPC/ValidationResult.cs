/*
 * Carries the outcome of a validation as messages: plain error and warning strings, one overall
 * error string, and three lists of string pairs that tie messages to file GUIDs. Every property is
 * a direct field accessor. Every member starts null rather than empty, so a consumer must
 * null-check each list before reading it.
 */
namespace Calbedex.Plugins.Core.RPC {
    using System.ServiceModel;
    using System.Collections.Generic;
    
    
    public class ValidationResult {
        
        private System.Collections.Generic.List<string> errorsField;
        
        private System.Collections.Generic.List<string> warningsField;
        
        private string overAllErrorField;
        
        /// <summary>
        /// Pairs a file GUID with an error message as KeyValueStringString entries. Because this is
        /// a list and not a dictionary, the same GUID can appear more than once.
        /// </summary>
        private System.Collections.Generic.List<KeyValueStringString> fileGUIDToErrorField;
        
        private System.Collections.Generic.List<KeyValueStringString> fileGUIDToWarningsField;

        /// <summary>
        /// Server-side errors for each file are kept apart from fileGUIDToError in their own list.
        /// This list is null when a payload omits it.
        /// </summary>
        private System.Collections.Generic.List<KeyValueStringString> fileGUIDServerErrorField;

        public System.Collections.Generic.List<string> errors {
            get {
                return this.errorsField;
            }
            set {
                this.errorsField = value;
            }
        }
        
        public System.Collections.Generic.List<string> warnings {
            get {
                return this.warningsField;
            }
            set {
                this.warningsField = value;
            }
        }

        /// <summary>
        /// This member and the three pair lists below are marked optional with IsRequired=false.
        /// The errors and warnings lists carry no such attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public string overAllError {
            get {
                return this.overAllErrorField;
            }
            set {
                this.overAllErrorField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public System.Collections.Generic.List<KeyValueStringString> fileGUIDToError {
            get {
                return this.fileGUIDToErrorField;
            }
            set {
                this.fileGUIDToErrorField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public System.Collections.Generic.List<KeyValueStringString> fileGUIDToWarnings {
            get {
                return this.fileGUIDToWarningsField;
            }
            set {
                this.fileGUIDToWarningsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public System.Collections.Generic.List<KeyValueStringString> fileGUIDServerError {
            get {
                return this.fileGUIDServerErrorField;
            }
            set {
                this.fileGUIDServerErrorField = value;
            }
        }
    }
}
