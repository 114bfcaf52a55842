/*
 * Holds an item's id, title, modification date and key-value properties behind get/set pairs, and
 * serves the same values through the IDisplayInfo and IUserHolder members: the id as the user, the
 * title as display name, the modified date as last sync date and the properties as key-value data.
 */
using System;

public sealed class ItemMetadata : IDisplayInfo, IUserHolder
{
    private long _itemId;
    private string _title;
    private DateTime? _modifiedDate;
    private Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString _properties;

    public long GetItemId()
    {
        return _itemId;
    }

    public void SetItemId(long value)
    {
        _itemId = value;
    }

    public string GetTitle()
    {
        return _title;
    }

    public void SetTitle(string value)
    {
        _title = value;
    }

    public DateTime? GetModifiedDate()
    {
        return _modifiedDate;
    }

    public void SetModifiedDate(DateTime? value)
    {
        _modifiedDate = value;
    }

    public Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString GetProperties()
    {
        return _properties;
    }

    public void SetProperties(Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString value)
    {
        _properties = value;
    }

    public EntityId GetUser()
    {
        // The item id is also the user id, via an explicit long-to-EntityId cast, so SetItemId
        // changes what GetUser returns.
        return (EntityId)GetItemId();
    }

    public string GetDisplayName()
    {
        return GetTitle();
    }

    public DateTime? GetLastSyncDate()
    {
        return GetModifiedDate();
    }

    public Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString GetKeyValue()
    {
        return GetProperties();
    }
}
