/*
 * Describes one CAD program version: its program type, name, major and build version strings,
 * language, and extra key-value pairs for a logging header. Every field is readonly and set only
 * by the constructor. Versions are kept as strings, with no parsing or comparison.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
    // ReSharper disable All
#pragma warning disable

    internal class CADVersion
    {
        private readonly CadProgram programType;
        private readonly string name;
        private readonly string majorVersion;
        private readonly string buildVersion;
        private readonly string language;
        private readonly Dictionary<string, string> additionalLoggingHeaderInfo;

        /// <summary>
        /// buildVersion and language default to empty strings when omitted, but an explicit null is
        /// stored as null. Only the dictionary is replaced when null, with a new empty dictionary.
        /// </summary>
        public CADVersion(CadProgram programType, string name, string majorVersion, string buildVersion = "", string language = "", Dictionary<string, string> additionalLoggingHeaderInfo = null)
        {
            this.programType = programType;
            this.majorVersion = majorVersion;
            this.name = name;
            this.buildVersion = buildVersion;
            this.language = language;
            this.additionalLoggingHeaderInfo = additionalLoggingHeaderInfo ?? new Dictionary<string, string>();
        }

        public CadProgram ProgramType
        {
            get
            {
                return programType;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string MajorVersion
        {
            get
            {
                return majorVersion;
            }
        }

        public string BuildVersion
        {
            get
            {
                return buildVersion;
            }
        }

        public string Language
        {
            get
            {
                return language;
            }
        }

        /// <summary>
        /// Never null after construction. The reference is readonly, but callers can still add or
        /// remove entries through it.
        /// </summary>
        public Dictionary<string, string> AdditionalLoggingHeaderInfo
        {
            get
            {
                return additionalLoggingHeaderInfo;
            }
        }
    }
}
