/*
 * Pairs a CAD program type and a plugin version with a rule for comparing that version, plus a
 * collection of string configurations. The constructor sets only the type and version, so
 * ConfigValidity stays at its default, VersionExactly, until it is assigned.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;

namespace Calbedex.Plugins.Core.Config
{
    internal class PluginDefinition
    {
        public CadProgram Type { get; set; }
        public PluginVersion Version { get; set; }
        public PluginConfigurationValidity ConfigValidity { get; set; }

        public ConfigCollection<string> PluginConfigurations = new ConfigCollection<string>();

        public PluginDefinition(CadProgram type, PluginVersion version)
        {
            Type = type;
            Version = version;
        }

        public enum PluginConfigurationValidity
        {
            VersionExactly, VersionOrHigher, VersionOrLower, HigherThanVersion, LowerThanVersion
        }
    }
}
