namespace Calbedex.Plugins.Core.Config;

/// <summary>
/// MatomoConfig
/// </summary>
internal class MatomoConfig
{
    /// <summary>
    /// Public fields, not properties, filled only by GetMatomoConfig; each value comes from the
    /// plugin config as read at call time.
    /// </summary>
    public string MatomoAnalyticsUrl;

    public string MatomoAnalyticsSiteId;

    public string MatomoAnalyticsResourceUrl;

    /// <summary>
    /// Taken as read from the config with no range check here.
    /// </summary>
    public double MatomoAnalyticsSampleRate;

    /// <summary>
    /// Determines if Matomo is currently enabled
    /// </summary>
    /// <returns>True if Matomo is enabled, otherwise false</returns>
    public static bool IsMatomoEnabled()
    {
        // Reads the flag on every call, so a change in the plugin config is seen without building
        // a new MatomoConfig.
        return PluginConfigReader.GetBoolConfig(PluginConfigKey.EnableMatomo);
    }

    /// <summary>
    /// Gets Matomo config from the plugin config
    /// </summary>
    /// <returns>A populated MatomoConfig object</returns>
    public static MatomoConfig GetMatomoConfig()
    {
        // Builds a fresh object on each call; callers that keep an instance will not see later
        // config changes.
        var config = new MatomoConfig
                         {
                             MatomoAnalyticsUrl = PluginConfigReader.GetStringConfig(PluginConfigKey.MatomoAnalyticsUrl),
                             MatomoAnalyticsSiteId = PluginConfigReader.GetStringConfig(PluginConfigKey.MatomoSiteId),
                             MatomoAnalyticsResourceUrl =
                                 PluginConfigReader.GetStringConfig(PluginConfigKey.MatomoAnalyticsResourceUrl),
                             MatomoAnalyticsSampleRate = PluginConfigReader.GetDoubleConfig(PluginConfigKey.MatomoSampleRate),
                         };

        return config;
    }
}
