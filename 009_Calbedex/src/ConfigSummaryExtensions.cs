using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Config;

internal static class ConfigSummaryExtensions
{
    #region Methods
    /// <summary>
    /// Lists every <see cref="PluginConfigKey"/> together with its value in the given config.
    /// </summary>
    public static string FormatConfigSummary(this IPluginConfig config)
    {
        // Builds one line for every defined PluginConfigKey, formatted with the key and its value
        // in this config, so a newly added key is listed automatically.
        IEnumerable<string> lines = Enum.GetValues(typeof(PluginConfigKey))
            .Cast<PluginConfigKey>()
            .Select(key => string.Format(StringTable.kjf(1874127939), key, config.GetString(key)));

        return StringTable.kjf(1874127976) + Environment.NewLine + string.Join(Environment.NewLine, lines);
    }//FormatConfigSummary()
    #endregion Methods
}//ConfigSummaryExtensions
