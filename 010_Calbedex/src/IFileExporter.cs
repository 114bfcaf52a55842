/*
 * Exports a list of files with upload export settings, and shows a titled window for files,
 * returning a bool.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IFileExporter
{
    void ExportFiles(List<string> files, PluginWeb_UploadExportSettings settings);
    bool CustomWindow(string title, List<string> files);
}
