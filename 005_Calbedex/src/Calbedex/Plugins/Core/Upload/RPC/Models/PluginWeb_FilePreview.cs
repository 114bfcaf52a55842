/*
 * Carries a file preview as a raw byte array.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_FilePreview
    {
        public byte[] Data { get; set; }
    }
}
