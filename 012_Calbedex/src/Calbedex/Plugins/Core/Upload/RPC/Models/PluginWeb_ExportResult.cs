/*
 * Copies an ExportResult into an object of public fields. A null message becomes an empty string,
 * and the result's progress info is rebuilt as a PluginWeb_ProcessingProgressInfo.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Common.Extensions;
using Calbedex.Plugins.Core.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_ExportResult
{
    public ExportStatus Status;
    public string Message;
    public string WarningsRooms; // CSV of rooms
    public string FileID;
    public bool ProcessingFile;
    public Dictionary<string, string> ValidationErrors;
    public PluginWeb_ProcessingProgressInfo ProcessingProgressInfo;
    
    public PluginWeb_ExportResult (ExportResult result)
    {
        Status = result.Status;
        Message = result.Message?.ToString() ?? string.Empty;
        ProcessingFile = result.ProcessingFile;
        FileID = result.FileID;
        ValidationErrors = result.ValidationErrors;
        // Text comes from the progress info's Target and Percent from its RetryCount. A missing
        // progress info gives empty Text and null Percent.
        ProcessingProgressInfo = new PluginWeb_ProcessingProgressInfo()
        {
            Text = result.ProcessingProgressInfo?.Target?.ToString() ?? string.Empty,
            Percent = result.ProcessingProgressInfo?.RetryCount
        };
    }
}
