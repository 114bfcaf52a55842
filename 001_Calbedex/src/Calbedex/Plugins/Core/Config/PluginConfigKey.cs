/*
 * Keys for plugin configuration settings; they have no explicit values, so they number from 0 in
 * declaration order, and inserting or reordering members changes their numbers.
 */
namespace Calbedex.Plugins.Core.Config
{
    internal enum PluginConfigKey
    {
        EnableSDS,
        EnableIFCExport,
        UseNewUpload,
        HideOldUpload,
        EnableLiveLogging,
        PurePdfState,
        EnableMatomo,
        MatomoSampleRate,
        MatomoAnalyticsUrl,
        MatomoAnalyticsResourceUrl,
        MatomoSiteId
    }
}
