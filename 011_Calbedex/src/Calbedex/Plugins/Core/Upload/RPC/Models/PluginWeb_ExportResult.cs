/*
 * Copies an ExportResult into plain public fields for the web side. The message and progress text
 * are unwrapped from their _UnderlyingValue, and any missing value becomes the empty string.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_ExportResult
    {
        public PluginWeb_ExportResult(ExportResult result)
        {
            this.Status = result.Status;
            this.Message = result.Message?._UnderlyingValue ?? string.Empty;
            this.FileID = result.FileID;
            this.ProcessingFile = result.ProcessingFile;
            this.ValidationErrors = result.ValidationErrors;
            // Always created, even when the source has no progress info; in that case Text is
            // empty and Percent is null.
            this.ProcessingProgressInfo = new PluginWeb_ProcessingProgressInfo
            {
                Text = result.ProcessingProgressInfo?.Text?._UnderlyingValue ?? string.Empty,
                Percent = result.ProcessingProgressInfo?.Percent,
            };
        }

        public ExportStatus Status;

        public string Message;

        /// <summary>
        /// The constructor does not set this field, so it stays null unless it is assigned after
        /// construction.
        /// </summary>
        public string WarningsRooms;

        public string FileID;

        public bool ProcessingFile;

        public Dictionary<string, string> ValidationErrors;

        public PluginWeb_ProcessingProgressInfo ProcessingProgressInfo;
    }
}
