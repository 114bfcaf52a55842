/*
 * Holds the raw bytes of a file preview in a get/set property.
 */
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_FilePreview
{
	private byte[] data;

	public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}
}
