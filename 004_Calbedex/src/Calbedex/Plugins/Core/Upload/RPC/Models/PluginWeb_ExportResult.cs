/*
 * The constructor copies an ExportResponse into flat fields, turning the message and progress
 * texts into plain strings.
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

        public PluginWeb_ExportResult(ExportResponse result)
        {
            Status = result.Status;
            // A missing message, or a message whose text is null, becomes an empty string rather
            // than null.
            Message = result.Message?.GetText() ?? string.Empty;
            FileID = result.FileID;
            ProcessingFile = result.ProcessingFile;
            ValidationErrors = result.ValidationErrors;
            // Progress info is always created, even when the response has none; Text is then empty
            // and Percent is null, since Percent comes from PageSize through the null-conditional
            // chain. WarningsRooms is not set here and stays null.
            ProcessingProgressInfo = new PluginWeb_ProcessingProgressInfo
            {
                Text = result.ProcessingProgressInfo?.Api?.GetText() ?? string.Empty,
                Percent = result.ProcessingProgressInfo?.PageSize,
            };
        }
    }
}
