/*
 * Flattens an ExportResult2 into plain fields, substituting empty strings for missing rendered
 * text.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

using System.Collections.Generic;

internal class PluginWeb_ExportResult
{
    public ExportStatus Status;

    public string Message;

    public string WarningsRooms;

    public string FileID;

    public bool ProcessingFile;

    public Dictionary<string, string> ValidationErrors;

    public PluginWeb_ProcessingProgressInfo ProcessingProgressInfo;

    public PluginWeb_ExportResult(ExportResult2 result)
    {
        this.Status = result.Status;
        // When Data is null, the message becomes an empty string instead of null.
        this.Message = result.Data?.Render() ?? string.Empty;
        this.ProcessingFile = result.Success;
        this.FileID = result.Message;
        this.ValidationErrors = result.Metadata;
        // Percent stays null whenever Options is null; Text falls back to an empty string.
        this.ProcessingProgressInfo = new PluginWeb_ProcessingProgressInfo
        {
            Text = result.Options?.Reference?.Render() ?? string.Empty,
            Percent = result.Options?.Index
        };
    }
}
