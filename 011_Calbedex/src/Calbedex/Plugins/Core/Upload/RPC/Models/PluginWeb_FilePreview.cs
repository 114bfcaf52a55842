/*
 * Carries raw preview bytes in Data, which is null until assigned.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal class PluginWeb_FilePreview
	{
		public byte[] Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}

		private byte[] data;
	}
}
