/*
 * Carries the title, body and transparency flag for an error overlay; the flag defaults to false
 * when omitted.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_ErrorOverlayParams
{
    public string Title;
    public string Body;
    public bool IsTransparencyOverlay;

    public PluginWeb_ErrorOverlayParams(string title, string body, bool isTransparencyOverlay = false)
    {
        this.Title = title;
        this.Body = body;
        this.IsTransparencyOverlay = isTransparencyOverlay;
    }
}
