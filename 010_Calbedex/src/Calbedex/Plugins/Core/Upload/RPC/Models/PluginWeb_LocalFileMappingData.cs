/*
 * Holds one local-file mapping entry for the bridge: file name, file GUID, sheet number, dropdown
 * choices and a model flag.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LocalFileMappingData
    {
        public PluginWeb_LocalFileMappingData()
        {
        }

        /// <summary>
        /// Starts as an empty string, so SheetNumber reads as empty, not null, until it is set.
        /// </summary>
        private string _latestSheetNumber = string.Empty;

        public string LocalFileName { get; set; }

        public string NativeFileGuid { get; set; }

        public string SheetNumber
        {
            get => _latestSheetNumber;
            set => _latestSheetNumber = value;
        }

        public BoxPropertyDropdown CalbedexFiles { get; set; }

        public bool IsModel { get; set; }
    }
}
