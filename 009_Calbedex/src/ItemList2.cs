/*
 * Holds a file-model list, keeping the assigned reference without copying or checks.
 */
using System.Collections.Generic;

internal sealed class ItemList2
{
	private List<PluginWebFileModel> items;

	public List<PluginWebFileModel> Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
		}
	}
}
