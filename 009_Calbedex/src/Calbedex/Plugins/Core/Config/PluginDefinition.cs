/*
 * Describes a plugin target by its BIM software type and plugin version, with a rule for which
 * versions its settings apply to and a dictionary of string configuration values.
 */
using Calbedex.Plugins.Core.Validation.VersionValidation;

namespace Calbedex.Plugins.Core.Config;

internal class PluginDefinition
{
    /// <summary>
    /// Names how Version bounds the versions a configuration applies to.
    /// </summary>
    public enum PluginConfigurationValidity
    {
        VersionExactly,
        VersionOrHigher,
        VersionOrLower,
        HigherThanVersion,
        LowerThanVersion
    }

    private BimSoftware _type;

    private PluginVersion _version;

    private PluginConfigurationValidity _configValidity;

    public ValueDictionary<string> PluginConfigurations = new ValueDictionary<string>();

    public BimSoftware Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    public PluginVersion Version
    {
        get
        {
            return _version;
        }
        set
        {
            _version = value;
        }
    }

    public PluginConfigurationValidity ConfigValidity
    {
        get
        {
            return _configValidity;
        }
        set
        {
            _configValidity = value;
        }
    }

    /// <summary>
    /// Sets only type and version; ConfigValidity keeps the enum default, its first member
    /// VersionExactly.
    /// </summary>
    public PluginDefinition(BimSoftware type, PluginVersion version)
    {
        Type = type;
        Version = version;
    }
}
