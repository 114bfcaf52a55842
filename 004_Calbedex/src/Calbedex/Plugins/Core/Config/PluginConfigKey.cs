/*
 * Keys for plugin settings, feature switches and analytics options, plus log severity levels from
 * Trace to Fatal.
 */
namespace Calbedex.Plugins.Core.Config
{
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
}

namespace Calbedex.Plugins.Core.Logging
{
    internal enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
        /// <summary>
        /// None comes after Fatal, so it has the highest underlying value.
        /// </summary>
        None
    }
}
