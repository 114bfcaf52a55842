/*
 * Copies an export report into a result object and puts empty text wherever the report's text
 * sources are missing.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_ExportResult
    {
        public ExportStatus Status;
        public string Message;
        public string WarningsRooms;
        public string FileID;
        public bool ProcessingFile;
        public Dictionary<string, string> ValidationErrors;
        public PluginWeb_ProcessingProgressInfo ProcessingProgressInfo;

        public PluginWeb_ExportResult(ExportReport result)
        {
            Status = result.Status;
            Message = result.Source?.GetText() ?? string.Empty;
            // FileID and ProcessingFile take the report's Message and IsCancelled values as they
            // are.
            FileID = result.Message;
            ProcessingFile = result.IsCancelled;
            ValidationErrors = result.Properties;
            // Progress info is always created: with no Data, Text is empty and Percent is null.
            ProcessingProgressInfo = new PluginWeb_ProcessingProgressInfo
            {
                Text = result.Data?.Source?.GetText() ?? string.Empty,
                Percent = result.Data?.Index,
            };
        }
    }
}
