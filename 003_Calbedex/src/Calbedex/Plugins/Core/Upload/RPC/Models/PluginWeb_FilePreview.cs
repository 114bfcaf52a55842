/*
 * Holds a file preview's raw bytes as one settable array.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_FilePreview
    {
        public byte[] Data { get; set; }
    }
}
