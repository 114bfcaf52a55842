/*
 * Carries the title, body and a transparency flag for an error overlay; the flag is off unless the
 * caller passes true.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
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
}
