/*
 * Returns the outcome of a validation as plain error and warning strings. It can also carry an
 * optional overall error and three optional per-file lists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ValidationResult
    {
        public List<string> errors { get; set; }
        public List<string> warnings { get; set; }

        [DataMember(IsRequired = false)]
        public string overAllError { get; set; }

        /// <summary>
        /// Each per-file list pairs a key string with a message string. Errors, warnings and server
        /// errors are kept in separate lists.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError { get; set; }

        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings { get; set; }

        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDServerError { get; set; }

    }
}
