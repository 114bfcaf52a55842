/*
 * Holds a plugin's configuration and resolves named settings from it. GetConfigValue first looks a
 * key up in the plugin definitions registered for the CAD program of the current session. It
 * accepts a value only from a definition whose version rule matches the running plugin version,
 * and otherwise falls back to the plugin tag dictionary. The typed getters parse that string, and
 * GetItemsForProgram reads the per-program key lists. The setters replace the stored collections
 * by reference, without copying.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Validation.VersionValidation;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PluginSettings : IPluginConfig
{
    /// <summary>
    /// Fallback key/value source for GetConfigValue; it starts empty, so lookups made before
    /// SetPluginTags return an empty string.
    /// </summary>
    private CaseInsensitiveDictionary<string> _pluginTags = new CaseInsensitiveDictionary<string>();

    /// <summary>
    /// Per-program lists read by GetItemsForProgram; a program with no entry yields an empty list.
    /// </summary>
    private Dictionary<CadProgram, List<PluginVersionKey>> _customProgramsConfigParsed
                = new Dictionary<CadProgram, List<PluginVersionKey>>();

    private List<PluginDefinition> Plugins = new List<PluginDefinition>();

    public PluginSettings()
    {
    }

    public CaseInsensitiveDictionary<string> GetPluginTags()
    {
        return _pluginTags;
    }

    public void SetPluginTags(CaseInsensitiveDictionary<string> value)
    {
        _pluginTags = value;
    }

    public Dictionary<CadProgram, List<PluginVersionKey>> GetProgramItems()
    {
        return _customProgramsConfigParsed;
    }

    public void SetProgramItems(Dictionary<CadProgram, List<PluginVersionKey>> value)
    {
        _customProgramsConfigParsed = value;
    }

    public List<PluginDefinition> GetPluginDefinitions()
    {
        return Plugins;
    }

    public void SetPluginDefinitions(List<PluginDefinition> value)
    {
        Plugins = value;
    }

    public string GetConfigValue(PluginConfigKey key)
    {
        // The enum member's name is the lookup key in both the definitions and the tags.
        string valueFromSubviewsPlugin = key.ToString();

        string value = TryGetValueFromSubviewsPlugin(valueFromSubviewsPlugin);

        // A blank value from the definitions, not only a missing one, falls through to the tags.
        if (string.IsNullOrWhiteSpace(value))
        {
            value = TryGetValueFromCoreBuiltInConfigs(GetPluginTags(), valueFromSubviewsPlugin);
        }

        return value;

    }
    public bool GetConfigBool(PluginConfigKey key)
    {
        string value = GetConfigValue(key);

        // Blank gives false; any other text must be a boolean literal, since bool.Parse throws on
        // anything else.
        return !string.IsNullOrWhiteSpace(value) && bool.Parse(value);
    }
    public int GetConfigInt(PluginConfigKey key)
    {
        int value = 0;

        string customValue = GetConfigValue(key);

        if (!string.IsNullOrWhiteSpace(customValue))
        {
            // A failed parse leaves value at 0, so "abc" and a blank value both give 0.
            int.TryParse(customValue, out value);
        }

        return value;
    }
    public double GetConfigDouble(PluginConfigKey key)
    {
        double value = 0;

        string customValue = GetConfigValue(key);

        if (!string.IsNullOrWhiteSpace(customValue))
        {
            // Parsing uses the invariant culture, so the dot is always the decimal separator; a
            // value that does not parse yields 0.
            double.TryParse(customValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        }

        return value;
    }

    public IReadOnlyList<PluginVersionKey> GetItemsForProgram(CadProgram program)
    {
        List<PluginVersionKey> resultList;

        // The read-only wrapper views the stored list, so later changes to that list show through.
        if (!_customProgramsConfigParsed.TryGetValue(program, out resultList))
            return new List<PluginVersionKey>().AsReadOnly();

        return resultList.AsReadOnly();
    }

    private string TryGetValueFromSubviewsPlugin(string key)
    {
        var value = string.Empty;

        // Definitions are tried in list order; the first one with a non-blank value and a matching
        // version wins.
        var subPlugins = GetPluginDefinitions().Select(c => c).Where(c => c.Type == CadSessionState.GetCadProgram());

        foreach (var plugin in subPlugins.ToList())
        {
            value = TryGetValueFromCoreBuiltInConfigs(plugin.PluginConfigurations, key);

            if (!string.IsNullOrWhiteSpace(value))
            {
                if (IsVersionValidForUse(plugin))
                    break;

                // Clearing here keeps a value from a rejected definition from being returned when
                // no later definition matches.
                value = string.Empty;
            }
        }

        return value;
    }

    private static string TryGetValueFromCoreBuiltInConfigs(Dictionary<string, string> dict, string key)
    {
        if (dict == null)
        {
            return string.Empty;
        }

        if (!dict.TryGetValue(key, out var valueRead))
        {
            return string.Empty;
        }

        // Values are trimmed, so whitespace around a setting is ignored.
        return valueRead.Trim();
    }

    private bool IsVersionValidForUse(PluginDefinition plugin)
    {
        var CoreVersion = CadSessionState.GetPluginVersion();
        
        // && binds tighter than ||, so each pair is one rule: Exact needs equal versions,
        // VersionOrHigher needs the plugin version at or below the running one, HigherThanVersion
        // strictly below, VersionOrLower at or above, and LowerThanVersion strictly above. For
        // example, plugin version 2 with running version 3 passes VersionOrHigher and fails
        // VersionOrLower.
        if (plugin.Version == CoreVersion
            &&
            plugin.ConfigValidity == PluginDefinition.PluginConfigurationValidity.Exact
            || plugin.Version <= CoreVersion
            &&
            plugin.ConfigValidity == PluginDefinition.PluginConfigurationValidity.VersionOrHigher
            || plugin.Version < CoreVersion
            &&
            plugin.ConfigValidity == PluginDefinition.PluginConfigurationValidity.HigherThanVersion
            || plugin.Version >= CoreVersion
            &&
            plugin.ConfigValidity == PluginDefinition.PluginConfigurationValidity.VersionOrLower
            ||
            plugin.Version > CoreVersion
            &&
            plugin.ConfigValidity == PluginDefinition.PluginConfigurationValidity.LowerThanVersion
            )
        {
            return true;
        }

        return false;
    }
}
