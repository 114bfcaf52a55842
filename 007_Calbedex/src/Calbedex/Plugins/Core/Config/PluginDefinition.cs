/*
 * Describes a plugin for a given CAD program and version, with a rule for which versions its
 * configuration applies to and a case-insensitive map of configuration values.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;


namespace Calbedex.Plugins.Core.Config
{
    internal class PluginDefinition
    {
        public enum PluginConfigurationValidity
        {
            VersionExactly,
            VersionOrHigher,
            VersionOrLower,
            HigherThanVersion,
            LowerThanVersion
        }

        public CadProgram Type { get; set; }
        public PluginVersion Version { get; set; }
        public PluginConfigurationValidity ConfigValidity { get; set; }
        public CaseInsensitiveDictionary<string> PluginConfigurations = new CaseInsensitiveDictionary<string>();

        /// <summary>
        /// ConfigValidity is not set here, so it stays VersionExactly, the enum's first member.
        /// </summary>
        public PluginDefinition(CadProgram type, PluginVersion version)
        {
            Type = type;
            Version = version;
        }
    }
}
