/*
 * Button description kept in public fields; SortPriority is 100 unless set otherwise.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_CustomButton
    {
        public string Name;
        public string Id;
        public string Icon;
        public int SortPriority = 100;
        public ButtonPlacement Placement;
    }
}
