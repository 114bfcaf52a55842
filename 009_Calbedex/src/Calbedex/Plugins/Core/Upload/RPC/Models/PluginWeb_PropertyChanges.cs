/*
 * Holds a string Guid and its list of key/value changes as plain data, with no logic.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_PropertyChanges
    {
        public string Guid { get; set; }
        public List<KeyValueRpc_IdObject> Changes { get; set; }
    }
}
