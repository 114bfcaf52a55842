/*
 * Reads the Matomo analytics settings from the plugin configuration through ConfigReader.
 * IsMatomoEnabled checks only the enable flag, while GetMatomoConfig builds a new instance holding
 * the URL, site ID, resource URL and sample rate without checking that flag, so callers test the
 * flag first, as SessionCommands.GetMatomoConfig does.
 */
namespace Calbedex.Plugins.Core.Config
{
    internal class MatomoConfig
    {
        #region Public Fields 

        public string MatomoAnalyticsUrl;
        public string MatomoAnalyticsSiteId;
        public string MatomoAnalyticsResourceUrl;
        public double MatomoAnalyticsSampleRate;

        public static bool IsMatomoEnabled()
        {
            return ConfigReader.GetBoolKeySetting(PluginConfigKey.EnableMatomo);
        }
        
        public static MatomoConfig GetMatomoConfig()
        {
            MatomoConfig matomoConfig = new MatomoConfig();
            matomoConfig.MatomoAnalyticsUrl = ConfigReader.GetStringKeySetting(PluginConfigKey.MatomoAnalyticsUrl);
            matomoConfig.MatomoAnalyticsSiteId = ConfigReader.GetStringKeySetting(PluginConfigKey.MatomoSiteId);
            matomoConfig.MatomoAnalyticsResourceUrl = ConfigReader.GetStringKeySetting(PluginConfigKey.MatomoAnalyticsResourceUrl);
            matomoConfig.MatomoAnalyticsSampleRate = ConfigReader.GetDoubleKeySetting(PluginConfigKey.MatomoSampleRate);

            return matomoConfig;
        }
    
        #endregion
    }
}
