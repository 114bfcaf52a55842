/*
 * Pairs a file identifier string with one key-value object. Both are fixed at construction and
 * exposed through read-only properties.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    using Client.Shared.Models;

    internal class PropertyValueForFile
    {
        private readonly string fileGuid;
        private readonly KeyValueRpc_IdObject keyValueRPC_IDObject;

        /// <summary>
        /// Stores both arguments exactly as given, null included, with no checks.
        /// </summary>
        public PropertyValueForFile(string fileGuid, KeyValueRpc_IdObject keyValueRPC_IDObject)
        {
            this.fileGuid = fileGuid;
            this.keyValueRPC_IDObject = keyValueRPC_IDObject;
        }

        public string FileGuid => this.fileGuid;

        public KeyValueRpc_IdObject KeyValueRPC_IDObject => this.keyValueRPC_IDObject;
    }
}
