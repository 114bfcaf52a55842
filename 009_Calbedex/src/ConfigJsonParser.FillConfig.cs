using System;
using System.Collections.Generic;
using System.Text.Json;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Validation.VersionValidation;

internal static partial class ConfigJsonParser
{
    /// <summary>
    /// Reads the config's top-level entries by their shape: a list named after a CAD program holds
    /// that program's version flags, an object holds the general values, any other list holds the
    /// plugin definitions.
    /// </summary>
    private static void FillConfig(PluginConfigProvider config, string strConfigJson)
    {
        Dictionary<string, JsonElement>? root = Deserialize<Dictionary<string, JsonElement>>(strConfigJson);
        if (root == null)
            return;

        foreach (KeyValuePair<string, JsonElement> entry in root)
        {
            if (entry.Value.ValueKind == JsonValueKind.Object)
                config.SetConfigValues(Deserialize<ValueDictionary<string>>(entry.Value) ?? new ValueDictionary<string>());
            else if (entry.Value.ValueKind == JsonValueKind.Array && Enum.TryParse(entry.Key, true, out BimSoftware software))
                config.GetItemsByProject()[software] = ParseVersionFlags(Deserialize<List<ValueDictionary<string>>>(entry.Value) ?? new List<ValueDictionary<string>>());
            else if (entry.Value.ValueKind == JsonValueKind.Array)
                foreach (JsonElement item in entry.Value.EnumerateArray())
                    config.GetPlugins().Add(ParsePluginDefinition(item));
        }
    }//FillConfig()

    /// <summary>
    /// A definition names its program and validity rule by their enum names, its version under the
    /// same key as the version flags, and holds its values in an object.
    /// </summary>
    private static PluginDefinition ParsePluginDefinition(JsonElement item)
    {
        BimSoftware type = BimSoftware.Unknown;
        string version = string.Empty;
        PluginDefinition.PluginConfigurationValidity validity = PluginDefinition.PluginConfigurationValidity.VersionExactly;
        ValueDictionary<string> values = new ValueDictionary<string>();
        foreach (JsonProperty property in item.EnumerateObject())
        {
            if (property.Value.ValueKind == JsonValueKind.Object)
                values = Deserialize<ValueDictionary<string>>(property.Value) ?? values;
            else if (property.Name == StringTable.kjf(1874128034))
                version = property.Value.ToString();
            else if (Enum.TryParse(property.Value.ToString(), true, out BimSoftware software))
                type = software;
            else if (Enum.TryParse(property.Value.ToString(), true, out PluginDefinition.PluginConfigurationValidity rule))
                validity = rule;
        }

        PluginDefinition definition = new PluginDefinition(type, new PluginVersion(version));
        definition.ConfigValidity = validity;
        definition.PluginConfigurations = values;
        return definition;
    }//ParsePluginDefinition()
}//ConfigJsonParser
