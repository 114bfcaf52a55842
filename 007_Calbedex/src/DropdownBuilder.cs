using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Builds BoxPropertyDropdown instances from plugin lists, keeping the first entry selected when
/// none is set.
/// </summary>
internal static class DropdownBuilder
{
    public static void AddEntry(this BoxPropertyDropdown Dropdown, string GuidStr, string Name, string Description, string Guid)
    {
        Dropdown.Entries.Add(ColumnHelper.CreateDropdownEntry(GuidStr, Name, Description, Guid, 0, null));
    }

    /// <summary>
    /// Creates a dropdown instance from a list of strings (the display text is also the data has on that option, so its only for a basic dropdown)
    /// </summary>
    /// <param name="entries"></param>
    /// <returns></returns>
    public static BoxPropertyDropdown CreateDropdownFromData(List<string> entries)
    {
        List<BoxPropertyDropdownEntry> boxEntries = new List<BoxPropertyDropdownEntry>();

        foreach (string entry in entries)
        {
            // String.GetHashCode is not stable across processes, so this id only holds within one
            // session and equal strings share an id.
            boxEntries.Add(ColumnHelper.CreateDropdownEntry(entry.GetHashCode().ToString(), entry, null, entry, 0, null));
        }

        var boxResult = new BoxPropertyDropdown();
        BoxDropdownExtensions.PopulateEntries(boxResult, boxEntries);

        // Keeps any selection PopulateEntries made; on an empty list FirstOrDefault leaves it
        // null.
        boxResult.SelectedEntry = boxResult.SelectedEntry ?? boxEntries.FirstOrDefault();

        return boxResult;
    }

    /// <summary>
    /// Generic method for going from a list of plugin objects (views, model assets etc). 
    /// Extract the display name and the guid for each item.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="entries"></param>
    /// <returns></returns>
    public static BoxPropertyDropdown CreateDropdownFromData<T>(List<T> entries) where T : Plugin_AbstractData
    {
        List<BoxPropertyDropdownEntry> boxEntries = new List<BoxPropertyDropdownEntry>();

        // A null list gives an empty dropdown here, unlike the string and status overloads, which
        // throw on null.
        if (entries != null)
        {
            foreach (T entry in entries)
            {
                // The id comes from the object's hash, while the entry data carries the item's
                // Guid.
                boxEntries.Add(ColumnHelper.CreateDropdownEntry(entry.GetHashCode().ToString(), entry.Name, null, entry.Guid, 0, null));
            }
        }

        var boxResult = new BoxPropertyDropdown();
        BoxDropdownExtensions.PopulateEntries(boxResult, boxEntries);
        boxResult.SelectedEntry = boxResult.SelectedEntry ?? boxEntries.FirstOrDefault();

        return boxResult;
    }

    /// <summary>
    /// Creates a BoxPropertyDropdown from a list of status data objects
    /// </summary>
    /// <param name="entries"></param>
    /// <returns></returns>
    public static BoxPropertyDropdown CreateDropdownFromItems(List<PluginStatusData> entries)
    {
        List<BoxPropertyDropdownEntry> boxEntries = new List<BoxPropertyDropdownEntry>();

        foreach (PluginStatusData entry in entries)
        {
            // The entry data is the status title, which PluginFileImporter later parses as an
            // entry number.
            boxEntries.Add(ColumnHelper.CreateDropdownEntry(entry.GetHashCode().ToString(), entry.Name, null, entry.GetTitle(), 0, null));
        }

        var boxResult = new BoxPropertyDropdown();
        BoxDropdownExtensions.PopulateEntries(boxResult, boxEntries);

        boxResult.SelectedEntry = boxResult.SelectedEntry ?? boxEntries.FirstOrDefault();

        return boxResult;
    }

    /// <summary>
    /// Creates a BoxPropertyDropdown from a list of levels.
    /// </summary>
    /// <param name="entries"></param>
    /// <returns></returns>
    public static BoxPropertyDropdown CreateDropdownFromLevels(List<TitleBlock> entries)
    {
        List<BoxPropertyDropdownEntry> boxEntries = new List<BoxPropertyDropdownEntry>();

        foreach (TitleBlock entry in entries)
        {
            string name = entry.GetName();
            // Value is read without a null check, so a level without a scale throws
            // InvalidOperationException.
            double? scale = entry.GetScale();
            string label = FormatEntryLabel(name, scale.Value);

            // Add
            boxEntries.Add(ColumnHelper.CreateDropdownEntry(DropdownHelpers.GetStableHash(entry.GetCode()).ToString(), label, null, entry.GetCode(), 0, null));
        }

        var boxResult = new BoxPropertyDropdown();
        BoxDropdownExtensions.PopulateEntries(boxResult, boxEntries);
        boxResult.SelectedEntry = boxResult.SelectedEntry ?? boxEntries.FirstOrDefault();

        return boxResult;
    }

    /// <summary>
    /// Invariant culture keeps the decimal separator fixed whatever the user's locale, so the label
    /// reads the same on every machine.
    /// </summary>
    public static string FormatEntryLabel(string name, double value)
    {
        return name + ResourceStringLoader.LookupString(1372570814) + value.ToString(ResourceStringLoader.LookupString(1372570789), CultureInfo.InvariantCulture) + ResourceStringLoader.LookupString(1372570770);
    }
}
