/*
 * Pairs a Guid string with a list of KeyValueRpc_IdObject changes. It is a plain holder with no
 * logic of its own.
 */
using Calbedex.Plugins.Core.Client.Build.Models;
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_PropertyChanges
    {
        private string _guid;
        private List<KeyValueRpc_IdObject> _changes;

        public string Guid { get => _guid; set => _guid = value; }
        public List<KeyValueRpc_IdObject> Changes { get => _changes; set => _changes = value; }
    }
}
