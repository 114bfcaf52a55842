using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
    /// <summary>
    /// Stores information about a CADProgram (name, version, buildversion)
    /// </summary>
    internal class CADVersion
    {
        public CadProgram ProgramType => _programType;

        public string Name => _name;

        public string MajorVersion => _majorVersion;

        public string BuildVersion => _buildVersion;
        
        /// <summary>
        /// Additional info we can tag along in the logging request header.
        /// </summary>
        public Dictionary<string, string> AdditionalLoggingHeaderInfo => _additionalLoggingHeaderInfo;

        private readonly CadProgram _programType;
        private readonly string _name;
        private readonly string _majorVersion;
        private readonly string _buildVersion;
        private readonly Dictionary<string, string> _additionalLoggingHeaderInfo;

        /// <summary>
        /// Build version defaults to an empty string, and a null header dictionary is replaced by
        /// an empty one, so AdditionalLoggingHeaderInfo is never null.
        /// </summary>
        public CADVersion(CadProgram programType, string name, string majorVersion, string buildVersion = "", Dictionary<string, string> additionalLoggingHeaderInfo = null)
        {
            _programType = programType;
            _majorVersion = majorVersion;
            _name = name;
            _buildVersion = buildVersion;
            _additionalLoggingHeaderInfo = additionalLoggingHeaderInfo ?? new Dictionary<string, string>();
        }
    }
}
