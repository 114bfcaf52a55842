/*
 * Holds a file preview as a raw byte array, null until assigned.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_FilePreview
    {
        private byte[] m_Data;

        public byte[] Data
        {
            get { return this.m_Data; }
            set { this.m_Data = value; }
        }
    }
}
