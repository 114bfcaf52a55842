/*
 * Holds one stored property value: a value kind plus separate text, date, dropdown and list slots,
 * each behind a get/set pair. The interface and base-class methods read from those slots, and
 * `_valueKind` decides which slot each one exposes. The file name comes only from the text slot of
 * a Text value. The modified date comes only from a Date value, and the key/value pair only from a
 * List value's selected dropdown entry. The site user ID and the name are views of the master ID
 * and the property name.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class BoxPropertyValue : PropertyDefinition, IHasSiteUserId, IFileInfo
{
    private Identifier2 _propertyDefinitionMasterId;
    /// <summary>
    /// Switches `GetFileName`, `GetModifiedDate` and `GetKeyValue` between returning a slot and
    /// returning null. Slots that don't match the kind keep their values but are ignored.
    /// </summary>
    private PropertyDataType _valueKind;
    private string _textValue;
    private DateTime? _dateValue;
    private BoxPropertyDropdown _dropdown;
    private List<string> _listValues;
    private string _propertyName;
    private bool _isFlagged;
    private bool _isActive;
    private List<ModelType> _items;

    public Identifier2 GetPropertyDefinitionMasterID()
    {
        return _propertyDefinitionMasterId;
    }

    public void SetPropertyDefinitionMasterID(Identifier2 value)
    {
        _propertyDefinitionMasterId = value;
    }

    public PropertyDataType GetValueKind()
    {
        return _valueKind;
    }

    public void SetValueKind(PropertyDataType value)
    {
        _valueKind = value;
    }

    public string GetTextValue()
    {
        return _textValue;
    }

    public void SetTextValue(string value)
    {
        _textValue = value;
    }

    public DateTime? GetDateValue()
    {
        return _dateValue;
    }

    public void SetDateValue(DateTime? value)
    {
        _dateValue = value;
    }

    public BoxPropertyDropdown GetDropdown()
    {
        return _dropdown;
    }

    public void SetDropdown(BoxPropertyDropdown value)
    {
        _dropdown = value;
    }

    public List<string> GetListValues()
    {
        return _listValues;
    }

    public void SetListValues(List<string> value)
    {
        _listValues = value;
    }

    public string GetPropertyName()
    {
        return _propertyName;
    }

    public void SetPropertyName(string value)
    {
        _propertyName = value;
    }

    public bool GetIsFlagged()
    {
        return _isFlagged;
    }

    public void SetIsFlagged(bool value)
    {
        _isFlagged = value;
    }

    public bool GetIsActive()
    {
        return _isActive;
    }

    public void SetIsActive(bool value)
    {
        _isActive = value;
    }

    public List<ModelType> GetItems()
    {
        return _items;
    }

    public void SetItems(List<ModelType> value)
    {
        _items = value;
    }

    /// <summary>
    /// Returns the property name, not `_textValue`, whatever the value kind.
    /// </summary>
    public string GetPropertyStringValue()
    {
        return GetPropertyName();
    }

    /// <summary>
    /// The site user ID is the same stored field as the property definition master ID, so
    /// `SetPropertyDefinitionMasterID` changes both.
    /// </summary>
    public override Identifier2 GetSiteUserId()
    {
        return GetPropertyDefinitionMasterID();
    }

    /// <summary>
    /// Example: with kind Date and a text value set, this returns null. Only kind Text passes
    /// `_textValue` through, and that may itself be null.
    /// </summary>
    public string GetFileName()
    {
        if (GetValueKind() == PropertyDataType.Text)
        {
            return GetTextValue();
        }
        return null;
    }

    public DateTime? GetModifiedDate()
    {
        if (GetValueKind() == PropertyDataType.Date)
        {
            return GetDateValue();
        }
        return null;
    }

    /// <summary>
    /// Returns null for any kind but List.
    /// </summary>
    public KeyValueStringString GetKeyValue()
    {
        if (GetValueKind() != PropertyDataType.List)
        {
            return null;
        }
        // A null dropdown or a dropdown with no selected entry also yields null, so a List value
        // only produces a pair once an entry is selected.
        var entry = GetDropdown()?.SelectedEntry;
        if (entry != null)
        {
            return new KeyValueStringString(entry.Key, entry.DisplayValue);
        }
        return null;
    }

    public override List<ModelType> ReadItems()
    {
        return GetItems();
    }

    public override PropertyDataType ReadValueKind()
    {
        return GetValueKind();
    }

    public override bool ReadFlag()
    {
        return GetIsFlagged();
    }

    public override List<KeyValueStringString> ReadDropdownPairs()
    {
        // A null dropdown or null `Entries` gives null rather than an empty list. A null entry
        // inside the list becomes a pair with both parts null instead of being skipped.
        return GetDropdown()?.Entries?.Select(x => new KeyValueStringString(x?.Key, x?.DisplayValue)).ToList();
    }

    /// <summary>
    /// The name is the stored property name.
    /// </summary>
    public override string GetName()
    {
        return GetPropertyName();
    }

    /// <summary>
    /// A stored value has no column place.
    /// </summary>
    public override int? GetColumnWidth()
    {
        return null;
    }
}
