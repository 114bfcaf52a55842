/*
 * Pairs a file's GUID string with one key-value RPC object. Both values are set once in the
 * constructor, kept in readonly fields and exposed only through getters.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PropertyValueForFile
{
    private readonly string _fileGuid;

    private readonly KeyValueRpc_IdObject _keyValueRPC_IDObject;

    public PropertyValueForFile(string fileGuid, KeyValueRpc_IdObject keyValueRPC_IDObject)
    {
        _fileGuid = fileGuid;
        _keyValueRPC_IDObject = keyValueRPC_IDObject;
    }

    public string FileGuid => _fileGuid;

    public KeyValueRpc_IdObject KeyValueRPC_IDObject => _keyValueRPC_IDObject;
}
