/*
 * Carries a list of changed key/value objects grouped under one identifier string for the plugin
 * RPC exchange.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_PropertyChanges
    {
        private string _guid;

        public string Guid { get => _guid; set => _guid = value; }
        public List<KeyValueRpc_IdObject> Changes { get => _changes; set => _changes = value; }

        private List<KeyValueRpc_IdObject> _changes;
    }
}
