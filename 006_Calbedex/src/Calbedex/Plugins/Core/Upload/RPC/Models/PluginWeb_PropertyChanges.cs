/*
 * Pairs a string called Guid with a list of key-value change objects. Both members are plain
 * get/set wrappers over private fields, with no validation.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_PropertyChanges
    {
        private string _Guid;
        private List<KeyValueRpc_IdObject> _Changes;

        public string Guid
        {
            get => _Guid;
            set => _Guid = value;
        }

        public List<KeyValueRpc_IdObject> Changes
        {
            get => _Changes;
            set => _Changes = value;
        }
    }
}
