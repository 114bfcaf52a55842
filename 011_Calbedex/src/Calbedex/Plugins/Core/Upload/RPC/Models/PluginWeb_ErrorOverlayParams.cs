/*
 * Holds a title and body for an error overlay. The constructor sets both, and
 * IsTransparencyOverlay stays false unless the caller passes true.
 */
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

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
