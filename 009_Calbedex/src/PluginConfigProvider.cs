using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;

internal sealed class PluginConfigProvider : IPluginConfig {
    private ValueDictionary<string> configValues = new ValueDictionary<string>();
    private System.Collections.Generic.Dictionary<BimSoftware, System.Collections.Generic.List<VersionFlagPair>> itemsByProject = new System.Collections.Generic.Dictionary<BimSoftware, System.Collections.Generic.List<VersionFlagPair>>();
    private System.Collections.Generic.List<Calbedex.Plugins.Core.Config.PluginDefinition> plugins = new System.Collections.Generic.List<Calbedex.Plugins.Core.Config.PluginDefinition>();

    public PluginConfigProvider() { }

    public ValueDictionary<string> GetConfigValues() {
        return configValues;
    }

    public void SetConfigValues(ValueDictionary<string> values) {
        configValues = values;
    }

    public System.Collections.Generic.Dictionary<BimSoftware, System.Collections.Generic.List<VersionFlagPair>> GetItemsByProject() {
        return itemsByProject;
    }

    public void SetItemsByProject(System.Collections.Generic.Dictionary<BimSoftware, System.Collections.Generic.List<VersionFlagPair>> items) {
        itemsByProject = items;
    }

    public System.Collections.Generic.List<Calbedex.Plugins.Core.Config.PluginDefinition> GetPlugins() {
        return plugins;
    }

    public void SetPlugins(System.Collections.Generic.List<Calbedex.Plugins.Core.Config.PluginDefinition> definitions) {
        plugins = definitions;
    }

    public string GetString(Calbedex.Plugins.Core.Config.PluginConfigKey key) {
        string name = key.ToString();
        string value = FindPluginConfiguration(name);
        // The general table is the fallback whenever no matching plugin definition gives a
        // non-blank value.
        if (string.IsNullOrWhiteSpace(value)) {
            value = GetTrimmedValue(GetConfigValues(), name);
        }
        return value;
    }

    public bool GetBool(Calbedex.Plugins.Core.Config.PluginConfigKey key) {
        string value = GetString(key);
        // Blank or missing reads as false. A non-blank value that is not "true" or "false" throws
        // FormatException from bool.Parse.
        return !string.IsNullOrWhiteSpace(value) && bool.Parse(value);
    }

    public int GetInt(Calbedex.Plugins.Core.Config.PluginConfigKey key) {
        int result = 0;
        string value = GetString(key);
        if (!string.IsNullOrWhiteSpace(value)) {
            // A value that does not parse leaves the result at 0, the same as a missing key.
            int.TryParse(value, out result);
        }
        return result;
    }

    public double GetDouble(Calbedex.Plugins.Core.Config.PluginConfigKey key) {
        double result = 0d;
        string value = GetString(key);
        if (!string.IsNullOrWhiteSpace(value)) {
            // Parses with the invariant culture, so the dot is always the decimal separator. A
            // value that does not parse gives 0.
            double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
        }

        return result;
    }

    public System.Collections.Generic.IReadOnlyList<VersionFlagPair> GetEntries(BimSoftware software) {
        if (!GetItemsByProject().TryGetValue(software, out List<VersionFlagPair> entries)) {
            // An unknown software gets an empty list rather than null.
            return new System.Collections.Generic.List<VersionFlagPair>().AsReadOnly();
        }

        return entries.AsReadOnly();
    }

    private string FindPluginConfiguration(string name) {
        string value = string.Empty;
        // Only definitions for the current program type are considered, in list order. The first
        // one whose value is non-blank and whose version rule matches wins.
        IEnumerable<PluginDefinition> query = GetPlugins().Select((PluginDefinition def) => def).Where((PluginDefinition def) => def.Type == CadSession.GetProgramType());
        foreach (PluginDefinition item in query.ToList()) {
            value = GetTrimmedValue(item.PluginConfigurations, name);
            if (!string.IsNullOrWhiteSpace(value)) {
                if (IsValidForVersion(item)) {
                    break;
                }
                // A value from a definition whose version rule does not match is discarded, so the
                // search goes on and, if nothing matches, the general table is used.
                value = string.Empty;
            }
        }

        return value;
    }

    private static string GetTrimmedValue(System.Collections.Generic.Dictionary<string, string> values, string name) {
        if (values == null || !values.TryGetValue(name, out var text))
            return string.Empty;
        // Values are trimmed, so whitespace around an entry is ignored and an all-space value
        // counts as blank.
        return text.Trim();
    }

    /// <summary>
    /// Each validity kind compares the definition's version against the running plugin version, for
    /// example VersionOrHigher matches when the definition's version is at or below the running
    /// one.
    /// </summary>
    private bool IsValidForVersion(Calbedex.Plugins.Core.Config.PluginDefinition definition) {
        PluginVersion v = CadSession.GetPluginVersion();
        if (definition.Version == v && definition.ConfigValidity == PluginDefinition.PluginConfigurationValidity.VersionExactly) {
            return true;
        }

        if (definition.Version <= v && definition.ConfigValidity == PluginDefinition.PluginConfigurationValidity.VersionOrHigher) {
            return true;
        }

        if (definition.Version < v && definition.ConfigValidity == PluginDefinition.PluginConfigurationValidity.HigherThanVersion) {
            return true;
        }

        if (definition.Version >= v && definition.ConfigValidity == PluginDefinition.PluginConfigurationValidity.VersionOrLower) {
            return true;
        }

        return definition.Version > v && definition.ConfigValidity == PluginDefinition.PluginConfigurationValidity.LowerThanVersion;
    }
}
