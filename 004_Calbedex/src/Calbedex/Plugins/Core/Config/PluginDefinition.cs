using Calbedex.Plugins.Core.Validation;
using Calbedex.Plugins.Core.Validation.VersionValidation;

namespace Calbedex.Plugins.Core.Config
{
    /// <summary>
    /// Ties plugin configuration values to a source application and a version. ConfigValidity sets
    /// the version range the values apply to.
    /// </summary>
    internal class PluginDefinition
    {
        public PluginDefinition(ModelSourceApp type, PluginVersion version)
        {
            Type = type;
            Version = version;
        }

        #region Public Fields 

        /// <summary>
        /// VersionExactly is the first member and so the default value. A new PluginDefinition
        /// stays exact-version-only until ConfigValidity is set.
        /// </summary>
        public enum PluginConfigurationValidity
        {
            /// <summary>
            /// Default value, this PluginDefinition only applies to current version
            /// </summary>
            VersionExactly,

            /// <summary>
            /// this PluginDefinition is valid for this version, version will always count up to next version 
            /// </summary>
            VersionOrHigher,

            /// <summary>
            /// this PluginDefinition is valid for this version, version count down to next lower value when being validated
            /// </summary>
            VersionOrLower,

            /// <summary>
            /// this PluginDefinition is valid for any version higher than this version 
            /// </summary>
            HigherThanVersion,

            /// <summary>
            /// this PluginDefinition is valid for any version lower than this version 
            /// </summary>
            LowerThanVersion
        }

        #endregion Public Fields

        #region Public Properties

        public ModelSourceApp Type { get; set; }
        public PluginVersion Version { get; set; }
        /// <summary>
        /// Not set by the constructor, so it defaults to VersionExactly.
        /// </summary>
        public PluginConfigurationValidity ConfigValidity { get; set; }
        #endregion

        #region Package Members

        /// <summary>
        /// Created empty for each definition and filled in by whoever builds the definition.
        /// </summary>
        public ConfigurationList<string> PluginConfigurations = new ConfigurationList<string>();

        #endregion
    }
}
