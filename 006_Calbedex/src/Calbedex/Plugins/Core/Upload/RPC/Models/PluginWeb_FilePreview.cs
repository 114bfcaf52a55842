/*
 * Holds a file preview as one raw byte array.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_FilePreview
    {
        public byte[] Data { get; set; }
    }
}
