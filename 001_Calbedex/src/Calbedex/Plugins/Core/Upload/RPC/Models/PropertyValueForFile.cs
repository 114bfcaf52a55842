namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PropertyValueForFile
    {
        public string FileGuid => _fileGuid;

        public KeyValueRPC_IDObject KeyValueRPC_IDObject => _keyValueRPC_IDObject;

        private readonly string _fileGuid;
        private readonly KeyValueRPC_IDObject _keyValueRPC_IDObject;

        /// <summary>
        /// The file guid and key-value object are fixed at construction; there are no setters to
        /// change them afterwards.
        /// </summary>
        public PropertyValueForFile(string fileGuide, KeyValueRPC_IDObject keyValueRPC_IDObject)
        {
            _fileGuid = fileGuide;
            _keyValueRPC_IDObject = keyValueRPC_IDObject;
        }
    }
}
