/*
 * Pairs a file GUID string with one key-value object. Both are set once in the constructor with no
 * null checks and are then exposed read-only.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
  internal class PropertyValueForFile
  {
    private readonly string fileGuid;
    private readonly KeyValueRpc_IdObject keyValueRpcIdObject;

    public PropertyValueForFile(string fileGuid, KeyValueRpc_IdObject keyValueRPC_IDObject)
    {
      this.fileGuid = fileGuid;
      this.keyValueRpcIdObject = keyValueRPC_IDObject;
    }

    public string FileGuid
    {
      get
      {
        return this.fileGuid;
      }
    }

    public KeyValueRpc_IdObject KeyValueRPC_IDObject
    {
      get
      {
        return this.keyValueRpcIdObject;
      }
    }
  }
}
