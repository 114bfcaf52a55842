/*
 * Reads Matomo analytics settings from ConfigCache: a static check of the enable flag, and a
 * factory that copies the URL, site id, resource URL and sample rate into a new instance on each
 * call.
 */
namespace Calbedex.Plugins.Core.Config;

internal class MatomoConfig
{
    public string MatomoAnalyticsUrl;

    public string MatomoAnalyticsSiteId;

    public string MatomoAnalyticsResourceUrl;

    public double MatomoAnalyticsSampleRate;

    public static bool IsMatomoEnabled()
    {
        return ConfigCache.GetBool(PluginConfigKey.EnableMatomo);
    }

    public static MatomoConfig GetMatomoConfig()
    {
        return new MatomoConfig
        {
            MatomoAnalyticsUrl = ConfigCache.GetString(PluginConfigKey.MatomoAnalyticsUrl),
            MatomoAnalyticsSiteId = ConfigCache.GetString(PluginConfigKey.MatomoSiteId),
            MatomoAnalyticsResourceUrl = ConfigCache.GetString(PluginConfigKey.MatomoAnalyticsResourceUrl),
            MatomoAnalyticsSampleRate = ConfigCache.GetDouble(PluginConfigKey.MatomoSampleRate)
        };
    }
}
