/*
 * Immutable record of a CAD program's identity and version, carrying extra key-value pairs meant
 * for a logging header; every value is fixed at construction and read back through get-only
 * properties.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
    internal class CADVersion
    {
        private readonly CadProgram _programType;
        private readonly string _name;
        private readonly string _majorVersion;
        private readonly string _buildVersion;
        private readonly string _language;
        private readonly Dictionary<string, string> _additionalLoggingHeaderInfo;

        /// <summary>
        /// Build version and language default to empty strings when omitted, and a null header
        /// dictionary is replaced by a new empty one, so AdditionalLoggingHeaderInfo is never null.
        /// </summary>
        public CADVersion(
            CadProgram programType,
            string name,
            string majorVersion,
            string buildVersion = "",
            string language = "",
            Dictionary<string,string> additionalLoggingHeaderInfo = null)
        {
            _programType = programType;
            _majorVersion = majorVersion;
            _name = name;
            _buildVersion = buildVersion;
            _language = language;
            // A dictionary that is passed in is kept by reference, not copied, and the property
            // exposes it as mutable, so entries added later by the caller or by a reader show up
            // in this object.
            _additionalLoggingHeaderInfo = additionalLoggingHeaderInfo ?? new Dictionary<string,string>();
        }

        public CadProgram ProgramType => _programType;
        public string Name => _name;
        public string MajorVersion => _majorVersion;
        public string BuildVersion => _buildVersion;
        public string Language => _language;
        public Dictionary<string, string> AdditionalLoggingHeaderInfo => _additionalLoggingHeaderInfo;
    }
}
