/*
 * Collects validation outcomes: lists of error and warning strings, one overall error, and
 * GUID-keyed string pairs for per-file errors, warnings and server errors.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public class ValidationResult
    {
        public List<string> errors { get; set; }

        public List<string> warnings { get; set; }

        /// <summary>
        /// This and the following members are flagged not required for data-contract serialization.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string overAllError { get; set; }

        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError { get; set; }

        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings { get; set; }

        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDServerError { get; set; }
    }
}
