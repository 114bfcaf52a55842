using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
    /// <summary>
    /// cad Programs.
    /// </summary>
    internal class CADVersion
    {
        /// <summary>
        /// All values are set once in the constructor and never change afterwards.
        /// </summary>
        private readonly CadProgram _programType;
        private readonly string _name;
        private readonly string _majorVersion;
        private readonly string _buildVersion;
        private readonly System.Collections.Generic.Dictionary<string, string> _additionalLoggingHeaderInfo;

        /// <param name="programType">the cad program type.</param>
        /// <param name="name">the name of the software.</param>
        /// <param name="majorVersion">the version of the cad software (2023).</param>
        /// <param name="buildVersion">the update distribution of the program (20.0.1.105) </param>
        /// <param name="additionalLoggingHeaderInfo">optional additional logging Header to be added in the diagnostic info dialog</param>
        public CADVersion(CadProgram programType, string name, string majorVersion, string buildVersion = "", 
            System.Collections.Generic.Dictionary<string, string> additionalLoggingHeaderInfo = null)
        {
            _programType = programType;
            _majorVersion = majorVersion;
            _name = name;
            _buildVersion = buildVersion;
            // A null header dictionary becomes an empty one, so callers can enumerate
            // AdditionalLoggingHeaderInfo without a null check.
            _additionalLoggingHeaderInfo = additionalLoggingHeaderInfo ?? new System.Collections.Generic.Dictionary<string, string>() ;
        }

        /// <summary>
        /// Gets the cad program type.
        /// </summary>
        public CadProgram ProgramType => _programType;

        /// <summary>
        /// Gets the cad program name.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Gets the cad program major build version.
        /// </summary>
        public string MajorVersion => _majorVersion;

        /// <summary>
        /// Gets the cad program build version.
        /// </summary>
        public string BuildVersion => _buildVersion;
        
        /// <summary>
        /// Gets the additional Logging Header Info.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> AdditionalLoggingHeaderInfo => _additionalLoggingHeaderInfo;
    }
}
