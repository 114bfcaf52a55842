/*
 * Builds CAD_Dropdown objects for the host UI from plain strings, data items, identified items or
 * levels. Each builder turns every item into an entry through DropdownEntryFactory and passes the
 * list to AssetTypeParser.SetEntries. It then selects the first entry only if no selection was
 * set. A parameter attribute that carries a BindingSource is defined alongside.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// Builds dropdowns for the host UI.
/// </summary>
internal static class DropdownExtensions
{
    public static void AddEntry(this CAD_Dropdown dropdown, string id, string label, string description, string value)
    {
        // Appends to the dropdown's existing entries without touching the selection.
        dropdown.Entries.Add(DropdownEntryFactory.Create(id, label, description, value));
    }

    public static CAD_Dropdown CreateDropdown(List<string> items)
    {
        List<CAD_DropdownEntry> entries = new List<CAD_DropdownEntry>();

        foreach (string item in items)
        {
            // The id is the string's hash code as text, so equal strings get equal ids; the label
            // and the value are both the string itself.
            entries.Add(DropdownEntryFactory.Create(item.GetHashCode().ToString(), item, null, item));
        }

        CAD_Dropdown dropdown = new CAD_Dropdown();
        AssetTypeParser.SetEntries(dropdown, entries);
        // FirstOrDefault leaves the selection null when the list is empty.
        dropdown.SelectedEntry = dropdown.SelectedEntry ?? entries.FirstOrDefault();
        return dropdown;
    }

    public static CAD_Dropdown CreateDropdown<T>(List<T> items) where T : Plugin_AbstractData
    {
        List<CAD_DropdownEntry> entries = new List<CAD_DropdownEntry>();

        // A null list gives an empty dropdown with no selection.
        if (items != null)
        {
            foreach (T item in items)
            {
                // The label is the item's Name and the value is its Guid.
                entries.Add(DropdownEntryFactory.Create(((object)item).GetHashCode().ToString(), item.Name, null, item.Guid));
            }
        }

        CAD_Dropdown dropdown = new CAD_Dropdown();
        AssetTypeParser.SetEntries(dropdown, entries);
        dropdown.SelectedEntry = dropdown.SelectedEntry ?? entries.FirstOrDefault();
        return dropdown;
    }

    public static CAD_Dropdown CreateDropdownWithIds(List<IdentifiedItem> items)
    {
        List<CAD_DropdownEntry> entries = new List<CAD_DropdownEntry>();

        foreach (IdentifiedItem item in items)
        {
            entries.Add(DropdownEntryFactory.Create(item.GetHashCode().ToString(), item.Name, null, item.GetId()));
        }

        CAD_Dropdown dropdown = new CAD_Dropdown();
        AssetTypeParser.SetEntries(dropdown, entries);
        dropdown.SelectedEntry = dropdown.SelectedEntry ?? entries.FirstOrDefault();
        return dropdown;
    }

    public static CAD_Dropdown CreateDropdownWithValues(List<CalbedexLevel> levels)
    {
        List<CAD_DropdownEntry> entries = new List<CAD_DropdownEntry>();

        foreach (CalbedexLevel level in levels)
        {
            string label = FormatLabel(level.Name, level.Elevation.Value);
            // The id is derived from the level's unique id through IdGenerator, and that unique id
            // is also the value.
            entries.Add(DropdownEntryFactory.Create(IdGenerator.Generate(level.GetUniqueId()).ToString(), label, null, level.GetUniqueId()));
        }

        CAD_Dropdown dropdown = new CAD_Dropdown();
        AssetTypeParser.SetEntries(dropdown, entries);
        dropdown.SelectedEntry = dropdown.SelectedEntry ?? entries.FirstOrDefault();
        return dropdown;
    }

    public static string FormatLabel(string name, double value)
    {
        // Builds the name, a resolved prefix, the value formatted in the invariant culture so the
        // machine locale cannot change it, and a resolved suffix.
        return name + StringResolver.ResolveString(-1736874674) +
            value.ToString(StringResolver.ResolveString(-1736874681), CultureInfo.InvariantCulture) +
            StringResolver.ResolveString(-1736874662);
    }
}

/// <summary>
/// Only parameters may carry this attribute; GetSource returns the BindingSource given to the
/// constructor.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterSourceAttribute : Attribute
{
    private readonly BindingSource m_source;

    public ParameterSourceAttribute(BindingSource source)
    {
        m_source = source;
    }

    public BindingSource GetSource()
    {
        return m_source;
    }
}
