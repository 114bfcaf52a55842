/*
 * Wraps a preview's raw bytes, which stay null until set.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_FilePreview
    {
        public byte[] Data { get; set; }
    }
}
