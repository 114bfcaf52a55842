
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_PropertyChanges {
        public string Guid { get; set; }

        public List<KeyValueRPC_IDObject> Changes { get; set; }
    }
}
