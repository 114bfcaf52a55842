/*
 * Keys for plugin settings, from feature switches to analytics sampling and site values.
 */
namespace Calbedex.Plugins.Core.Config
{
    internal enum PluginConfigKey
    {
        EnableSDS, EnableIFCExport, EnableLiveLogging, PurePdfState, EnableMatomo, MatomoSampleRate, MatomoAnalyticsUrl, MatomoAnalyticsResourceUrl, MatomoSiteId
    }

}
