/*
 * Holds a side bar's top-level tree items in a list that starts empty; deeper levels live in each
 * item's Children.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal class PluginWeb_UploadSideBar
	{
		private List<PluginWeb_TreeItem> _treeItems = new System.Collections.Generic.List<PluginWeb_TreeItem>();


		public List<PluginWeb_TreeItem> TreeItems
		{
			get
			{
				return _treeItems;
			}
			set
			{
				_treeItems = value;
			}
		}
	}
}
