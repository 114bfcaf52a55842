/*
 * Pairs a file identifier string with a KeyValueRpc_IdObject value. Both are set once in the
 * constructor, held in readonly fields and exposed without setters, so the pairing cannot change
 * after construction. No null checks are made on either argument.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    // ReSharper disable All
#pragma warning disable

    internal class PropertyValueForFile
    {
        private readonly string fileGuid;
        private readonly KeyValueRpc_IdObject keyValueRpcIdObject;

        public PropertyValueForFile(string fileGuid, KeyValueRpc_IdObject keyValueRPC_IDObject)
        {
            this.fileGuid = fileGuid;
            keyValueRpcIdObject = keyValueRPC_IDObject;
        }

        public string FileGuid
        {
            get
            {
                return fileGuid;
            }
        }

        public KeyValueRpc_IdObject KeyValueRPC_IDObject
        {
            get
            {
                return keyValueRpcIdObject;
            }
        }
    }
}
