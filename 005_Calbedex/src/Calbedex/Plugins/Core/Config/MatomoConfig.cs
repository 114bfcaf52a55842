/*
 * Reads the Matomo analytics settings from the plugin configuration. IsMatomoEnabled checks the
 * enable flag, and GetMatomoConfig gathers the URL, site ID, resource URL and sample rate into a
 * new object.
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
            return PluginConfigReader.GetBool(PluginConfigKey.EnableMatomo);
        }

        public static MatomoConfig GetMatomoConfig()
        {
            // A new object is built on every call and nothing here caches it, so each call reads
            // the configuration again.
            return new MatomoConfig()
            {
                MatomoAnalyticsUrl = PluginConfigReader.GetString(PluginConfigKey.MatomoAnalyticsUrl),
                MatomoAnalyticsSiteId = PluginConfigReader.GetString(PluginConfigKey.MatomoSiteId),
                MatomoAnalyticsResourceUrl = PluginConfigReader.GetString(PluginConfigKey.MatomoAnalyticsResourceUrl),
                MatomoAnalyticsSampleRate = PluginConfigReader.GetDouble(PluginConfigKey.MatomoSampleRate)
            };
        }
    }
}
