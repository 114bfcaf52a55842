/*
 * Exports listed files with web upload export settings, or shows a custom window for them.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IFileExporter
{
    void ExportFiles(List<string> files, PluginWeb_UploadExportSettings settings);
    bool CustomWindow(string title, List<string> files);
}
