namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// Model class that the UI and revit plugin communicate via
    /// </summary>
    internal class PluginWeb_CustomButton
    {
        public string Name;
        public string Id;
        public string Icon;
        public ButtonPlacement Placement;
        /// <summary>
        /// Starts at 100 when the sender gives no priority.
        /// </summary>
        public int SortPriority = 100;
    }
}
