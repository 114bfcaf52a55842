/*
 * Formats every PluginConfigKey and its stored string value into a readable text block.
 */
using System;
using System.Linq;
using Calbedex.Plugins.Core.Config;

internal static class PluginConfigDescriber
{
    public static string Describe(this IPluginConfigReader repo)
    {
        // A header line comes first, then one "key = value" line per enum member in Enum.GetValues
        // order.
        return $@"Revit External Plugin values:{Environment.NewLine}" +
               string.Join(Environment.NewLine,
                   Enum.GetValues(typeof(PluginConfigKey))
                       .Cast<PluginConfigKey>()
                       .Select((key) =>
                           string.Format(@"{0} = {1}", key, repo.ReadString(key))
                       )
               );
    }
}
