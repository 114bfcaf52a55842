/*
 * Keeps a replaceable sequence of AccessData on top of Plugin_AbstractData and offers a filtered
 * view holding only the items whose IsEditable returns true.
 */
using Calbedex.Plugins.Core.Shared.Models;
using System.Collections.Generic;
using System.Linq;

public sealed class FilteredPluginData : Plugin_AbstractData
{
	private IEnumerable<AccessData> items = new List<AccessData>();

	public IEnumerable<AccessData> GetItems()
	{
		return items;
	}

	public void SetItems(IEnumerable<AccessData> e)
	{
		items = e;
	}

	/// <summary>
	/// Returns only filters that are checked.
	/// </summary>
	public IEnumerable<AccessData> GetVisibleItems()
	{
		// GetItems is called when this method runs, but IsEditable is checked lazily, each time
		// the result is enumerated.
		return from x in GetItems()
			where x.IsEditable()
			select x;
	}
}
