/*
 * Holds a sequence of mode entries and returns the subset whose entries report themselves active.
 */
using Calbedex.Plugins.Core.Shared.Models;
using System.Collections.Generic;
using System.Linq;

public sealed class FilterableData : Plugin_AbstractData
{
	/// <summary>
	/// Starts as an empty list, so the getters return a sequence before the first SetItems.
	/// </summary>
	private IEnumerable<ModeData> items = new List<ModeData>();

	public IEnumerable<ModeData> GetItems()
	{
		return items;
	}

	public void SetItems(IEnumerable<ModeData> value)
	{
		items = value;
	}

	public IEnumerable<ModeData> GetActiveItems()
	{
		// The filter is deferred: each entry's active state is checked every time the result is
		// enumerated.
		return GetItems().Where(mode => mode.IsActiveMode());
	}
}
