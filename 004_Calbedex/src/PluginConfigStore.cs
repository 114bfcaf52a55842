/*
 * Reads plugin settings by key. Values from plugin definitions of the current plugin type whose
 * version rule matches the running version come first, and the general value list is the fallback.
 * The typed readers all go through ReadString, so they share this lookup order and its trimming,
 * and ReadItems returns version entries per model source app. The getters return the stored
 * collections themselves, so callers and setters share the same instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using global::Calbedex.Plugins.Core.Config;
using global::Calbedex.Plugins.Core.Validation.VersionValidation;

internal sealed class PluginConfigStore : IPluginConfigReader
{
    private ConfigurationList<string> values = new ConfigurationList<string>();
    public ConfigurationList<string> GetValues()
    {
        var @return = values;    

        return @return;
    }
    public void SetValues(ConfigurationList<string> value)
    {
        values = value;
    }
    private Dictionary<ModelSourceApp, List<PluginVersionKey>> entries = new Dictionary<ModelSourceApp, List<PluginVersionKey>>();
    public Dictionary<ModelSourceApp, List<PluginVersionKey>> GetEntries()
    {
        var @return = entries;    

        return @return;
    }
    public void SetEntries(Dictionary<ModelSourceApp, List<PluginVersionKey>> value)
    {
        entries = value;
    }

    private List<PluginDefinition> pluginDefinitions = new List<PluginDefinition>();
    public List<PluginDefinition> GetPlugins()
    {
        var @return = pluginDefinitions;    

        return @return;
    }
    public void SetPlugins(List<PluginDefinition> value)
    {
        pluginDefinitions = value;
    }

    public string ReadString(PluginConfigKey for_key)
    {
        // The key's ToString text is the lookup key in both sources, and a blank plugin value
        // counts as missing and falls back to the general list.
        string return_string = for_key.ToString();
        string return_value = FindPluginValue(return_string);

        if (string.IsNullOrWhiteSpace(return_value))
        {
            return_value = GetTrimmedValue(GetValues(), return_string);
        }

        return return_value;
    }

    public bool ReadBool(PluginConfigKey for_key)
    {
        bool return_value = false;
        string str_value = ReadString(for_key);

        if (!string.IsNullOrWhiteSpace(str_value))
        {
            // bool.Parse accepts only true or false, in any letter case and with surrounding
            // spaces, and throws FormatException on any other text.
            return_value = bool.Parse(str_value);
        }

        return return_value;
    }
    public int ReadInt(PluginConfigKey for_index)
    {
        int return_value = 0;
        string str_value = ReadString(for_index);

        if (!string.IsNullOrWhiteSpace(str_value))
        {
            // A value that doesn't parse leaves 0, because TryParse sets its output to zero on
            // failure; this overload parses with the current culture.
            int.TryParse(str_value, out return_value);
        }

        return return_value;
    }
    /// <summary>
    /// Parsing uses the invariant culture, so the dot is always the decimal separator; blank or
    /// unparsable text reads as 0.
    /// </summary>
    public double ReadDouble(PluginConfigKey for_separation)
    {
        double return_value = 0d;
        string str_value = ReadString(for_separation);

        if (!string.IsNullOrWhiteSpace(str_value))
        {
            double.TryParse(str_value, NumberStyles.Float, CultureInfo.InvariantCulture, out return_value);
        }

        return return_value;
    }

    public IReadOnlyList<PluginVersionKey> ReadItems(ModelSourceApp key)
    {
        // An unknown app yields a new empty read-only list. A known app yields a read-only view
        // over the stored list, so later changes to that list show through.
        return GetEntries()
            .TryGetValue(key, out var values)
            ? values.AsReadOnly()
            : new List<PluginVersionKey>().AsReadOnly();
    }

    /// <summary>
    /// Given a PluginConfigKey it will find the value associated with it from the plugins configurations
    /// </summary>
    /// <param name="key">Key to be searched for</param>
    /// <returns>Value associated with the key, empty string if no value was founded</returns>
    private string FindPluginValue(string key)
    {
        var return_string = string.Empty;

        // Only definitions whose Type equals the current plugin type are searched, in list order.
        var plugins = GetPlugins()
            .Select(selector: definition => definition)
            .Where(predicate: definition => definition.Type == AppConfig.GetPluginType())
            .ToList();

        foreach (var plugin in plugins)
        {
            return_string = GetTrimmedValue(plugin.PluginConfigurations, key);

            // The first non-blank value from a version-valid plugin wins. A value from a plugin
            // whose version rule fails is discarded, and the search goes on to the next plugin.
            if (!string.IsNullOrWhiteSpace(return_string))
            {
                if (IsPluginVersionValid(plugin))
                {
                    break;
                }
                else
                {
                    return_string = string.Empty;
                }
            }
        }

        return return_string;
    }

    private static string GetTrimmedValue(Dictionary<string, string>? configurations, string key)
    {
        if (configurations == null)
        {
            return string.Empty;
        }

        // A missing key or a null dictionary gives an empty string, and a found value loses its
        // surrounding whitespace.
        return configurations.TryGetValue(key, out var value)
            ? value.Trim()
            : string.Empty;
    }

    /// <summary>
    /// Determine if a plugin configuration is valid base on its version
    /// </summary>
    /// <param name="plugin">Plugin configuration to be validated</param>
    /// <returns>True if the plugin is valid, otherwise the method will return false</returns>
    private bool IsPluginVersionValid(PluginDefinition plugin)
    {
        PluginVersion version = AppConfig.GetPluginVersion();

        // Compares the plugin's configured version with the running one. VersionOnly needs them
        // equal, VersionOrHigher and HigherThanVersion need the running version at or above, or
        // strictly above, and VersionOrLower and LowerThanVersion need it at or below, or strictly
        // below. For example, configured 2.0 with running 2.1 passes VersionOrHigher and
        // HigherThanVersion only. Any other validity value gives false.
        return
            plugin.Version == version && plugin.ConfigValidity == PluginDefinition.PluginConfigurationValidity.VersionOnly ||
            plugin.Version <= version && plugin.ConfigValidity == PluginDefinition.PluginConfigurationValidity.VersionOrHigher ||
            plugin.Version < version && plugin.ConfigValidity == PluginDefinition.PluginConfigurationValidity.HigherThanVersion ||
            plugin.Version >= version && plugin.ConfigValidity == PluginDefinition.PluginConfigurationValidity.VersionOrLower ||
            plugin.Version > version && plugin.ConfigValidity == PluginDefinition.PluginConfigurationValidity.LowerThanVersion;
    }
}
