/*
 * Keeps one list of plugin property handlers that subclasses set; ListItems hands out that same
 * list, which is null until it is set.
 */
using System.Collections.Generic;

internal abstract class ItemListBase
{
	private List<PluginPropertyHandler> items;

	protected List<PluginPropertyHandler> GetItems()
	{
		return items;
	}

	protected void SetItems(List<PluginPropertyHandler> model)
	{
		items = model;
	}

	public List<PluginPropertyHandler> ListItems()
	{
		return GetItems();
	}
}
