
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LocalFileMappingData {
        private string _localFileName;
        private string _NativeFileGuid;
        private CAD_Dropdown _calbedexFiles;
        private bool _isModel;
        /// <summary>
        /// Starts as an empty string, not null, so a file with no sheet number can still be
        /// compared and displayed.
        /// </summary>
        private string _sheetNumber = string.Empty;

        public PluginWeb_LocalFileMappingData() { }

        public string LocalFileName {
            get { return _localFileName; }
            set { _localFileName = value; }
        }

        public string NativeFileGuid {
            get { return _NativeFileGuid; }
            set { _NativeFileGuid = value; }
        }

        public string SheetNumber {
            get { return _sheetNumber; }
            set { _sheetNumber = value; }
        }

        public CAD_Dropdown CalbedexFiles {
            get { return _calbedexFiles; }
            set { _calbedexFiles = value; }
        }

        public bool IsModel {
            get { return _isModel; }
            set { _isModel = value; }
        }
    }
}
