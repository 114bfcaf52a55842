/*
 * Plain field bag describing a plugin button; SortPriority defaults to 100.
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
