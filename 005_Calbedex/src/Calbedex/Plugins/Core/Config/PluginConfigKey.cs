/*
 * Configuration keys with fixed numbers, read through the typed getters of IPluginConfigReader.
 */
namespace Calbedex.Plugins.Core.Config
{
    internal enum PluginConfigKey
    {
        EnableSDS = 0,
        EnableIFCExport = 1,
        EnableLiveLogging = 2,
        PurePdfState = 3,
        EnableMatomo = 4,
        MatomoSampleRate = 5,
        MatomoAnalyticsUrl = 6,
        MatomoAnalyticsResourceUrl = 7,
        MatomoSiteId = 8
    }
}
