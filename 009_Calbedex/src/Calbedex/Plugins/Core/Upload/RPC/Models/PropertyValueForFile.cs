/*
 * Pairs a file identifier with one key-value object. Both are set once in the constructor and have
 * no setters, so they stay fixed afterward.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

using System.Collections.Concurrent;
using Newtonsoft.Json;
using Calbedex.Plugins.Core.Client.Shared.Models;

class PropertyValueForFile {
  public string FileGuid { get; }
  public KeyValueRpc_IdObject KeyValueRPC_IDObject { get; }

  public PropertyValueForFile(string fileGuid, KeyValueRpc_IdObject keyValueRPC_IDObject) {
    FileGuid = fileGuid;
    KeyValueRPC_IDObject = keyValueRPC_IDObject;
  }
}
