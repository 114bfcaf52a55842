/*
 * Pairs a Guid string with a list of KeyValueRpc_IdObject change entries.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_PropertyChanges
{
  public string Guid { get; set; }

  public List<KeyValueRpc_IdObject> Changes { get; set; }
}
