/*
 * Holds a model's entry list, property definitions and column specs, with lookups over them.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ModelCollections : ModelBase
{
	private List<ModelEntry> primaryItems;

	private List<PropertyDefinition> indexItems;

	private List<ColumnSpec> tags;

	public List<ModelEntry> PrimaryItems
	{
		get
		{
			return primaryItems;
		}
		set
		{
			primaryItems = value;
		}
	}

	public List<PropertyDefinition> GetIndexItems()
	{
		return indexItems;
	}

	public void SetIndexItems(List<PropertyDefinition> value)
	{
		indexItems = value;
	}

	public List<ColumnSpec> Tags
	{
		get
		{
			return tags;
		}
		set
		{
			tags = value;
		}
	}

	public List<PropertyDefinition> GetIndexItemsSnapshot()
	{
		// Returns the stored list itself, not a copy.
		return GetIndexItems();
	}

	public int FindFirstIndex(EntityId targetId)
	{
		// Ids are compared as long values. A null PrimaryItems, or no entry with a matching id,
		// gives -1.
		int? index = PrimaryItems?.FirstOrDefault((ModelEntry item) => (long)item.Id == (long)targetId)?.Index;
		return index.GetValueOrDefault(-1);
	}

	public bool HasActiveTag()
	{
		return Tags.Any((ColumnSpec tag) => tag.IsActive());
	}

	public List<IGroupedItem> ToAdsList()
	{
		// Builds a new list, so adding to the result leaves Tags unchanged.
		return Tags.Cast<IGroupedItem>().ToList();
	}
}
