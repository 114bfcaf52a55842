/*
 * Collects the outcome of a validation: general error and warning lists, one overall error string,
 * and three lists of string-to-string pairs whose names tie them to file GUIDs. No property is set
 * on construction, so each one starts null, and code reading a result must handle null as well as
 * empty. Only the last four are marked as not required for serialization, so input without them
 * leaves them null.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class ValidationResult
    {
        private List<string> _errors;
        private List<string> _warnings;
        private string _overAllError;
        /// <summary>
        /// These lists hold KeyValueStringString pairs, and nothing here stops two entries with the
        /// same key, so one file can appear more than once.
        /// </summary>
        private List<KeyValueStringString> _fileGUIDToError;
        private List<KeyValueStringString> _fileGUIDToWarnings;
        private List<KeyValueStringString> _fileGUIDServerError;

        /// <summary>
        /// These property names start lowercase, unlike the other types here, so any name-based
        /// mapping of this type sees these exact spellings.
        /// </summary>
        public List<string> errors
        {
            get
            {
                return this._errors;
            }
            set
            {
                this._errors = value;
            }
        }

        public List<string> warnings
        {
            get
            {
                return this._warnings;
            }
            set
            {
                this._warnings = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string overAllError
        {
            get
            {
                return this._overAllError;
            }
            set
            {
                this._overAllError = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError
        {
            get
            {
                return this._fileGUIDToError;
            }
            set
            {
                this._fileGUIDToError = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings
        {
            get
            {
                return this._fileGUIDToWarnings;
            }
            set
            {
                this._fileGUIDToWarnings = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDServerError
        {
            get
            {
                return this._fileGUIDServerError;
            }
            set
            {
                this._fileGUIDServerError = value;
            }
        }
    }
}
