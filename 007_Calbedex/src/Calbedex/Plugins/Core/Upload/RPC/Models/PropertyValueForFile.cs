using System;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// Pairs object property to a file to be synced.
    /// </summary>
    internal class PropertyValueForFile
    {
        /// <summary>
        /// Both fields are set once in the constructor and never changed; neither argument is
        /// checked for null.
        /// </summary>
        private readonly string _fileGuid;
        private readonly KeyValueRpc_IdObject _keyValueRPC_IDObject;

        /// <summary>
        /// Property value and file guid to sync.
        /// </summary>
        /// <param name="fileGuid"></param>
        /// <param name="keyValueRPC_IDObject"></param>
        public PropertyValueForFile(string fileGuid, KeyValueRpc_IdObject keyValueRPC_IDObject)
        {
            // The guid is stored as given, with no format check, so lookups must use the same
            // string form.
            _fileGuid = fileGuid;
            _keyValueRPC_IDObject = keyValueRPC_IDObject;
        }

        /// <summary>
        /// File guid of the file to sync changes too.
        /// </summary>
        public string FileGuid => _fileGuid;

        /// <summary>
        /// Object property and value to sync changes to.
        /// </summary>
        public KeyValueRpc_IdObject KeyValueRPC_IDObject => _keyValueRPC_IDObject;
    }
}
