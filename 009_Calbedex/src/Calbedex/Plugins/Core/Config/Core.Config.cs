/*
 * Names configuration keys as integers, from EnableSDS at 0 to MatomoSiteId at 8.
 */
namespace Calbedex.Plugins.Core.Config;
internal enum PluginConfigKey
{
    EnableSDS,
    EnableIFCExport,
    EnableLiveLogging,
    PurePdfState,
    EnableMatomo,
    MatomoSampleRate,
    MatomoAnalyticsUrl,
    MatomoAnalyticsResourceUrl,
    MatomoSiteId,

}
