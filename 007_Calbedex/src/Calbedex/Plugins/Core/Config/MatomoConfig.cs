/*
 * Reads the analytics settings from PluginSettings2. One method reports whether the enable flag is
 * set; the other builds a config object from the URL, site id, resource URL and sample rate keys.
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
            return PluginSettings2.GetBool(PluginConfigKey.EnableMatomo);
        }

        /// <summary>
        /// Reads the values whatever the enable flag says, so callers such as SessionCommands check
        /// IsMatomoEnabled first.
        /// </summary>
        public static MatomoConfig GetMatomoConfig()
        {
            MatomoConfig matomoConfig = new MatomoConfig
            {
                MatomoAnalyticsUrl = PluginSettings2.GetString(PluginConfigKey.MatomoAnalyticsUrl),
                MatomoAnalyticsSiteId = PluginSettings2.GetString(PluginConfigKey.MatomoSiteId),
                MatomoAnalyticsResourceUrl = PluginSettings2.GetString(PluginConfigKey.MatomoAnalyticsResourceUrl)
            };
            matomoConfig.MatomoAnalyticsSampleRate = PluginSettings2.GetDouble(PluginConfigKey.MatomoSampleRate);

            return matomoConfig;
        }
    }
}
