/*
 * Holds one row of local file mapping data sent over RPC: a local file name, a native file GUID, a
 * sheet number, a BoxPropertyDropdown and a model flag. Each property simply reads or writes its
 * backing field, without validation.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LocalFileMappingData
    {
        private string _localFileName;
        private string _nativeFileGuid;
        /// <summary>
        /// Starts as an empty string, unlike the other strings, so SheetNumber reads non-null until
        /// a caller assigns null.
        /// </summary>
        private string _sheetNumber = string.Empty;
        private BoxPropertyDropdown _calbedexFiles;
        private bool _isModel;

        public PluginWeb_LocalFileMappingData()
        {
        }

        public string LocalFileName
        {
            get => _localFileName;
            set => _localFileName = value;
        }

        public string NativeFileGuid
        {
            get => _nativeFileGuid;
            set => _nativeFileGuid = value;
        }

        public string SheetNumber
        {
            get => _sheetNumber;
            set => _sheetNumber = value;
        }

        public BoxPropertyDropdown CalbedexFiles
        {
            get => _calbedexFiles;
            set => _calbedexFiles = value;
        }

        public bool IsModel
        {
            get => _isModel;
            set => _isModel = value;
        }
    }
}
