/*
 * Declares exporting files with upload settings and a custom window over pending files.
 */
using System.Collections.Generic;

using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IFileExporter
{
    void ExportFiles(List<string> files, PluginWeb_UploadExportSettings uploadSettings);
    bool CustomWindow(string customWindowContent, List<string> filesWaitingToExport);
}
