/*
 * Carries the title, body text and overlay-style flag that describe an error overlay in the
 * plugin's web view.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_ErrorOverlayParams
    {
        public string Title;
        public string Body;
        public bool IsTransparencyOverlay;

        /// <summary>
        /// Callers that omit the flag get a non-transparent overlay.
        /// </summary>
        public PluginWeb_ErrorOverlayParams(string title, string body, bool isTransparencyOverlay = false)
        {
            this.Title = title;
            this.Body = body;
            this.IsTransparencyOverlay = isTransparencyOverlay;
        }
    }
}
