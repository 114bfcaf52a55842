/*
 * Holds one set of project settings in private fields, read and written through a mix of C#
 * properties and Get/Set method pairs. No setter validates or copies its value. Lists are stored
 * and handed back as the same instance, so a caller who changes a list returned by GetItems or
 * GetProperties changes this object's state. CopyItems is the only member that returns a list
 * detached from the stored one. The remaining helper methods only forward to existing getters.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;

public sealed class CadBoxFilter : IProjectSettings
{
	private string _name;
	private string _description;
	private string _code;
	private EntityId? _startDate;
	private EntityId? _endDate;
	private EntityId? _deadline;
	private string _owner;
	private bool _isArchived;
	private string _category;
	/// <summary>
	/// May be null, either unset or set to null through SetItems; CopyItems covers that case.
	/// </summary>
	private List<IDisplayInfo> _items;
	private bool _isEnabled;
	private List<KeyValueRpc_IdString> _properties;
	private EntityId? _reviewDate;
	private string _tag;
	private BoxPropertyDropdown _primaryDropdown;
	private BoxPropertyDropdown _secondaryDropdown;

	public string Name
	{
		get => _name;
		set => _name = value;
	}

	public string GetDescription() => _description;

	public void SetDescription(string value) => _description = value;

	public string Code
	{
		get => _code;
		set => _code = value;
	}

	public EntityId? GetStartDate() => _startDate;

	public void SetStartDate(EntityId? value) => _startDate = value;

	public EntityId? GetEndDate() => _endDate;

	public void SetEndDate(EntityId? value) => _endDate = value;

	public EntityId? Deadline
	{
		get => _deadline;
		set => _deadline = value;
	}

	public string GetOwner() => _owner;

	public void SetOwner(string value) => _owner = value;

	public bool GetIsArchived() => _isArchived;

	public void SetIsArchived(bool value) => _isArchived = value;

	public string GetCategory() => _category;

	public void SetCategory(string value) => _category = value;

	public List<IDisplayInfo> GetItems() => _items;

	public void SetItems(List<IDisplayInfo> value) => _items = value;

	public bool GetIsEnabled() => _isEnabled;

	public void SetIsEnabled(bool value) => _isEnabled = value;

	public List<KeyValueRpc_IdString> GetProperties() => _properties;

	public void SetProperties(List<KeyValueRpc_IdString> value) => _properties = value;

	public EntityId? GetReviewDate() => _reviewDate;

	public void SetReviewDate(EntityId? value) => _reviewDate = value;

	public string GetTag() => _tag;

	public void SetTag(string value) => _tag = value;

	public BoxPropertyDropdown GetPrimaryDropdown() => _primaryDropdown;

	public void SetPrimaryDropdown(BoxPropertyDropdown value) => _primaryDropdown = value;

	public BoxPropertyDropdown GetSecondaryDropdown() => _secondaryDropdown;

	public void SetSecondaryDropdown(BoxPropertyDropdown value) => _secondaryDropdown = value;

	/// <summary>
	/// Returns a new list holding the same elements as the stored one, so adding or removing
	/// entries does not touch this object's list.
	/// </summary>
	public List<IDisplayInfo> CopyItems()
	{
		List<IDisplayInfo> items = GetItems();
		// ToList copies the list, so a stored list of three entries gives a separate list of
		// three, while a null stored list gives null here.
		List<IDisplayInfo> result = items == null ? null : items.ToList();
		// A null item list turns into an empty list, so callers never get null from CopyItems.
		if (result == null)
		{
			result = new List<IDisplayInfo>();
		}
		return result;
	}

	/// <summary>
	/// Forwards to the same value as GetDescription, as GetDeadlineValue does for Deadline and
	/// GetTagText does for GetTag.
	/// </summary>
	public string GetDescriptionText()
	{
		return GetDescription();
	}

	public EntityId? GetDeadlineValue()
	{
		return Deadline;
	}

	public string GetTagText()
	{
		return GetTag();
	}
}
