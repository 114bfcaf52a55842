/*
 * Export outcomes; codes run 0 to 6, then skip to 10 for SUCCESS and 11 for CRITICAL_FAILURE.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    enum ExportStatus
    {
        None = 0,
        FAILED = 1,
        PROCESSING = 2,
        EXPORTING = 3,
        SERVER_REJECTED_AUTHENTICATION = 4,
        CONNECTION_ERROR = 5,
        REFILL_OPTIONS = 6,
        SUCCESS = 10,
        CRITICAL_FAILURE = 11,
    }
}
