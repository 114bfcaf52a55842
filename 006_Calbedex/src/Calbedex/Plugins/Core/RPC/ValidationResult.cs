/*
 * Holds the outcome of a validation as plain properties: flat error and warning lists, one overall
 * error string, and three lists of string pairs. Every member starts null, so readers must check
 * for null before enumerating.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ValidationResult
    {

        /// <summary>
        /// Null by default, unlike the lists in PluginProjectSetting; an empty list and null are
        /// different states here.
        /// </summary>
        private List<string> _errors;

        public List<string> errors
        {
            get { return _errors; }
            set { _errors = value; }
        }

        private List<string> _warnings;

        public List<string> warnings
        {
            get { return _warnings; }
            set { _warnings = value; }
        }

        private string _overAllError;
        [DataMember(IsRequired = false)]
        public string overAllError
        {
            get { return _overAllError; }
            set { _overAllError = value; }
        }

        /// <summary>
        /// This is a list, not a dictionary, so the same key can appear in several pairs and
        /// entries keep the order in which they were added.
        /// </summary>
        private List<KeyValueStringString> _fileGUIDToError;
        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError
        {
            get { return _fileGUIDToError; }
            set { _fileGUIDToError = value; }
        }

        private List<KeyValueStringString> _fileGUIDToWarnings;
        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings
        {
            get { return _fileGUIDToWarnings; }
            set { _fileGUIDToWarnings = value; }
        }

        private List<KeyValueStringString> _fileGUIDServerError;
        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDServerError
        {
            get { return _fileGUIDServerError; }
            set { _fileGUIDServerError = value; }
        }
    }
}
