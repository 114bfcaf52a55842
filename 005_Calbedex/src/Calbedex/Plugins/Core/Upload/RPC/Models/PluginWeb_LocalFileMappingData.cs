using Calbedex.Plugins.Core.Client.Build.Models;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// Representation of a row in the local file mapping in the file manager module. 
    /// </summary>
    internal class PluginWeb_LocalFileMappingData
    {
        /// <summary>
        /// Plain backing fields; only the sheet number gets a value in the constructor, so the
        /// other string fields and the dropdown start as null.
        /// </summary>
        private string _localFileName;
        private string _nativeFileGuid;
        private BoxPropertyDropdown _calbedexFiles;
        private bool _isModel;
        private string _sheetNumber;

        /// <summary>
        /// Contructor for the object. Sets sheetnumber to empty. 
        /// </summary>
        public PluginWeb_LocalFileMappingData()
		{
			// Starts as empty rather than null because the sheet number is optional, so serialized
			// rows carry an empty string when no sheet number is set.
			_sheetNumber = string.Empty;
		}

        /// <summary>
        /// Representation of the file name which should be uploaded to the Calbedex web Client.
        /// </summary>
        public string LocalFileName
        {
            get => this._localFileName;
            set => this._localFileName = value;
        }

        /// <summary>
        /// Representation of the unique id for the local file in the window.
        /// </summary>
        public string NativeFileGuid
        {
            get => this._nativeFileGuid;
            set => this._nativeFileGuid = value;
        }
        /// <summary>
        /// Representation of the optional revision sheet number of the local file in the window.
        /// </summary>
        public string SheetNumber
        {
            get => this._sheetNumber;
            set => this._sheetNumber = value;
        }

        /// <summary>
        ///Representation of the dropdown value in the file manager local mapping table.
        /// </summary>
        public BoxPropertyDropdown CalbedexFiles
        {
            get => this._calbedexFiles;
            set => this._calbedexFiles = value;
        }

        /// <summary>
        /// Representation of whether the dropdown contains a model or a drawing
        /// </summary>
        public bool IsModel
        {
            // Defaults to false, so a row counts as a drawing until it is marked as a model.
            get => this._isModel;
            set => this._isModel = value;
        }
    }

}
