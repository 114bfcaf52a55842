/*
 * Holds a file name, a GUID string and a folder ID with no checks. FolderID is a non-nullable
 * long, so an instance that never sets it reports folder 0.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ValidateFileNameData
    {
        private string _fileName;

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        private string _GUID;

        public string GUID
        {
            get { return _GUID; }
            set { _GUID = value; }
        }

        private long _folderID;

        public long FolderID
        {
            get { return _folderID; }
            set { _folderID = value; }
        }
    }
}
