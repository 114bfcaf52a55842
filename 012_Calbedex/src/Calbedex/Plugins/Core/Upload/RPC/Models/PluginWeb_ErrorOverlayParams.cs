/*
 * Carries an error overlay's title and body text, plus a transparency flag that defaults to false
 * when the constructor omits it.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_ErrorOverlayParams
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
}
