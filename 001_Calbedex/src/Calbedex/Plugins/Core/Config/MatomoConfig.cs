/*
 * Reads the analytics settings from PluginConfigCache. IsMatomoEnabled checks the enable flag, and
 * GetMatomoConfig copies the URL, site id, resource URL and sample rate into a new object.
 */
namespace Calbedex.Plugins.Core.Config
{
    internal class MatomoConfig
    {
        public string MatomoAnalyticsUrl;
        public string MatomoAnalyticsSiteId;
        public string MatomoAnalyticsResourceUrl;
        public double MatomoAnalyticsSampleRate;

        public static bool IsMatomoEnabled()
        {
            return PluginConfigCache.GetBool(PluginConfigKey.EnableMatomo);
        }

        public static MatomoConfig GetMatomoConfig()
        {
            // Each call reads the cache again and returns a new instance whose fields keep the
            // values read at that moment.
            return new MatomoConfig
            {
                MatomoAnalyticsUrl = PluginConfigCache.GetString(PluginConfigKey.MatomoAnalyticsUrl),
                MatomoAnalyticsSiteId = PluginConfigCache.GetString(PluginConfigKey.MatomoSiteId),
                MatomoAnalyticsResourceUrl = PluginConfigCache.GetString(PluginConfigKey.MatomoAnalyticsResourceUrl),
                MatomoAnalyticsSampleRate = PluginConfigCache.GetDouble(PluginConfigKey.MatomoSampleRate),
            };
        }
    }
}
