/*
 * Pairs a file identifier string with a KeyValueRPC_IDObject; both are set once in the constructor
 * and exposed read-only.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PropertyValueForFile
    {
        private readonly string _fileGuid;
        private readonly KeyValueRPC_IDObject _keyValueRPC_IDObject;

        /// <summary>
        /// The parameter named fileGuide is stored as FileGuid with no check, so null or empty
        /// values are kept as given.
        /// </summary>
        public PropertyValueForFile(string fileGuide, KeyValueRPC_IDObject keyValueRPC_IDObject)
        {
            _fileGuid = fileGuide;
            _keyValueRPC_IDObject = keyValueRPC_IDObject;
        }

        public string FileGuid => _fileGuid;
        public KeyValueRPC_IDObject KeyValueRPC_IDObject => _keyValueRPC_IDObject;
    }
}
