/*
 * Describes one CAD program version: its program type, name, major and build version, language,
 * and extra logging header entries. Every value is set once in the constructor and read through
 * getter-only properties.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
    using Client.Shared.Models;

    internal class CADVersion
    {
        private readonly CadProgram programType;
        private readonly string name;
        private readonly string majorVersion;
        private readonly string buildVersion;
        private readonly string language;
        private readonly Dictionary<string, string> additionalLoggingHeaderInfo;

        /// <summary>
        /// Only programType, name and majorVersion are required. An omitted build version or
        /// language becomes an empty string, not null.
        /// </summary>
        public CADVersion(CadProgram programType, string name, string majorVersion, string buildVersion = "", string language = "", Dictionary<string, string> additionalLoggingHeaderInfo = null)
        {
            this.programType = programType;
            this.majorVersion = majorVersion;
            this.name = name;
            this.buildVersion = buildVersion;
            this.language = language;
            // A null argument becomes a new empty dictionary, so the header info is never null. A
            // dictionary passed in is kept as that same instance, so entries can still be added or
            // removed through the property.
            this.additionalLoggingHeaderInfo = additionalLoggingHeaderInfo ?? new Dictionary<string, string>();
        }

        public CadProgram ProgramType => this.programType;

        public string Name => this.name;

        public string MajorVersion => this.majorVersion;

        public string BuildVersion => this.buildVersion;

        public string Language => this.language;
        // The dictionary is used for showing more information about the CAD software
        public Dictionary<string, string> AdditionalLoggingHeaderInfo => this.additionalLoggingHeaderInfo;
    }
}
