/*
 * Carries an error overlay's title, body and transparency flag. The flag is false unless it is
 * passed.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_ErrorOverlayParams
{
	public string Title;

	public string Body;

	public bool IsTransparencyOverlay;

	public PluginWeb_ErrorOverlayParams(string title, string body, bool isTransparencyOverlay = false)
	{
		Title = title;
		Body = body;
		IsTransparencyOverlay = isTransparencyOverlay;
	}
}
