using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;

namespace Calbedex.Plugins.Core.Config
{
    /// <summary>
    /// Pairs a CAD program and its version with config entries. ConfigValidity says how Version is
    /// compared against the running version.
    /// </summary>
    class PluginDefinition
    {
        public ConfigurationList<string> PluginConfigurations = new ConfigurationList<string>();

        public PluginDefinition(CadProgram type, PluginVersion version)
        {
            this.Type = type;
            this.Version = version;
        }

        /// <summary>
        /// Plugin's CAD type from server doesn't have sub-versions so it can only validate against the major with validation types WithinMajor and HigherThan.
        /// Therefore it is a required attribute.
        /// </summary>
        public CadProgram Type { get; set; }

        /// <summary>
        /// Plugin compatibility version as defined on server
        /// </summary>
        public PluginVersion Version { get; set; }

        public PluginConfigurationValidity ConfigValidity { get; set; }

        public enum PluginConfigurationValidity
        {
            /// <summary>
            /// Explicit zero makes VersionExactly the default, so a definition whose validity is
            /// never set needs an exact version match.
            /// </summary>
            VersionExactly = 0,
            VersionOrHigher,
            VersionOrLower,
            HigherThanVersion,
            LowerThanVersion
        }
    }
}
