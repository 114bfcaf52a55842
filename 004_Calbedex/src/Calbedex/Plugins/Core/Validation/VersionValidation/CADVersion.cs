/*
 * Records one CAD application version: source app type, name, major and build version, language,
 * and extra key-value pairs for a logging header, all set once in the constructor.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
    internal class CADVersion
    {
        private readonly ModelSourceApp _programType;
        private readonly string _eaiVersionName;
        private readonly string _majorVersion;
        private readonly string _eaiBuildVersion;
        private readonly string _language;
        private readonly Dictionary<string, string> _additionalLoggingHeaderInfo;

        /// <summary>
        /// Build version and language default to empty strings when omitted.
        /// </summary>
        public CADVersion(ModelSourceApp programType, string name, string majorVersion, string buildVersion = "", string language = "", Dictionary<string, string> additionalLoggingHeaderInfo = null)
        {
            _programType = programType;
            _eaiVersionName = name;
            _majorVersion = majorVersion;
            _eaiBuildVersion = buildVersion;
            _language = language;
            // A null dictionary becomes a new empty one, so AdditionalLoggingHeaderInfo is never
            // null; a passed dictionary is kept by reference, so later changes by the caller show
            // through.
            _additionalLoggingHeaderInfo = additionalLoggingHeaderInfo ?? new Dictionary<string, string>();
        }

        public ModelSourceApp ProgramType => _programType;
        public string Name => _eaiVersionName;
        public string MajorVersion => _majorVersion;
        public string BuildVersion => _eaiBuildVersion;
        public string Language => _language;
        public Dictionary<string, string> AdditionalLoggingHeaderInfo => _additionalLoggingHeaderInfo;
    }
}
