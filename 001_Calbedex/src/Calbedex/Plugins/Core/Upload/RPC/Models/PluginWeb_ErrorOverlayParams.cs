/*
 * Carries the title, body and overlay mode of an error overlay; it is not a transparency overlay
 * unless the caller passes true.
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
            this.Title = title;
            this.Body = body;
            this.IsTransparencyOverlay = isTransparencyOverlay;
        }
    }
}
