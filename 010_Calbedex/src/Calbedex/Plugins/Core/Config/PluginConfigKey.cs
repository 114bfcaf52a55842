/*
 * Integer keys for plugin configuration values; IPluginConfigReader reads each one through
 * GetString, GetBool, GetInt or GetDouble.
 */
namespace Calbedex.Plugins.Core.Config
{
    internal enum PluginConfigKey : int
    {
        EnableSDS = 0,
        EnableIFCExport = 1,
        EnableLiveLogging = 2,
        PurePdfState = 3,
        EnableMatomo = 4,
        MatomoSampleRate = 5,
        MatomoAnalyticsUrl = 6,
        MatomoAnalyticsResourceUrl = 7,
        MatomoSiteId = 8,
    }
}
