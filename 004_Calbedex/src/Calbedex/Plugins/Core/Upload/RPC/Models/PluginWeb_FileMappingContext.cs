/*
 * Groups per-file mapping entries with two flags, folder access and whether to show the sheet
 * number column. Both flags start false, and Files stays null until assigned.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_FileMappingContext
    {
        private bool hasFolderAccess;
        private bool showSheetNumberColumn;

        private List<PluginWeb_FileMappingData> _files;

        public bool HasFolderAccess { get => hasFolderAccess; set => hasFolderAccess = value; }
        public bool ShowSheetNumberColumn { get => showSheetNumberColumn; set => showSheetNumberColumn = value; }

        public List<PluginWeb_FileMappingData> Files { get => _files; set => _files = value; }
    }
}
