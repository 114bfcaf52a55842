/*
 * Public fields describing a custom button, with SortPriority set to 100 unless assigned.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_CustomButton
    {
        public string Name;
        public string Id;
        public string Icon;
        public ButtonPlacement Placement;
        public int SortPriority = 100;
    }
}
