/*
 * Groups the inputs for a file-name check, namely the name, a GUID string and a folder ID, each a
 * plain get/set property with no validation.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ValidateFileNameData
    {
        private string _fileName;
        private string _gUID;
        /// <summary>
        /// Not nullable, unlike the project IDs elsewhere in this namespace, so an unset folder
        /// reads as 0 rather than null.
        /// </summary>
        private long _folderID;

        public string FileName
        {
            get
            {
                return this._fileName;
            }
            set
            {
                this._fileName = value;
            }
        }

        public string GUID
        {
            get
            {
                return this._gUID;
            }
            set
            {
                this._gUID = value;
            }
        }

        public long FolderID
        {
            get
            {
                return this._folderID;
            }
            set
            {
                this._folderID = value;
            }
        }
    }
}
