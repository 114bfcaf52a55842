/*
 * Holds a CadProgram, a PluginVersion, a PluginConfigurationValidity value and a
 * ComparableDictionary of string configurations. The constructor sets only the type and version,
 * so ConfigValidity starts at VersionExactly (0) until it is assigned.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;

namespace Calbedex.Plugins.Core.Config
{
    class PluginDefinition
    {
        CadProgram type;
        PluginVersion version;
        PluginConfigurationValidity configValidity;

        /// <summary>
        /// Created with the object, so it is empty rather than null.
        /// </summary>
        public ComparableDictionary<string> PluginConfigurations = new ComparableDictionary<string>();

        public PluginDefinition(CadProgram type, PluginVersion version)
        {
            Type = type;
            Version = version;
        }

        /// <summary>
        /// Values are fixed explicitly from 0 to 4; 0, VersionExactly, is what an unassigned field
        /// holds.
        /// </summary>
        public enum PluginConfigurationValidity
        {
            VersionExactly = 0,
            VersionOrHigher = 1,
            VersionOrLower = 2,
            HigherThanVersion = 3,
            LowerThanVersion = 4,
        }

        public CadProgram Type { get => type; set => type = value; }
        public PluginVersion Version { get => version; set => version = value; }
        public PluginConfigurationValidity ConfigValidity { get => configValidity; set => configValidity = value; }
    }
}
