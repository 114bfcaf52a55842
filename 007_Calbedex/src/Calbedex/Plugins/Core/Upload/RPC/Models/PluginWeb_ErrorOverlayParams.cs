/*
 * Carries an error overlay's title, body and transparency flag, all set by the constructor; the
 * flag is false unless passed.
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
