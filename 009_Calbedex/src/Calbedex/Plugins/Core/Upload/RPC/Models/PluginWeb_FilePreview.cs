/*
 * Carries a file preview as one raw byte array, initially null.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models {
    internal class PluginWeb_FilePreview {
        public byte[] Data { get; set; } = null!;
    }
}
