/*
 * Plain data holder for a validation outcome; it computes nothing and initializes no list, so
 * every collection and string stays null until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Calbedex.Plugins.Core.RPC
{
    public class ValidationResult
    {
        /// <summary>
        /// A list a errors
        /// </summary>
        public List<String> errors { get; set; }

        /// <summary>
        /// A list of warnings
        /// </summary>
        public List<String> warnings { get; set; }

        [DataMember(IsRequired = false)]
        public string overAllError { get; set; }

        /// <summary>
        /// Each entry pairs two strings; nothing here enforces that keys are unique.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError { get; set; }

        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings { get; set; }

        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDServerError { get; set; }
    }
}
