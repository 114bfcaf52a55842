/*
 * Builds BoxPropertyDropdown controls from plain strings, plugin data objects, items and task
 * records. Each builder turns its input into entries through
 * CustomColumnBuilder.CreateDropdownEntry and loads them with
 * BoxDropdownExtensions.PopulateEntries. It then selects the first entry if nothing is selected
 * yet. Measurement entries show their amount through FormatValueWithUnit, and AddEntry appends one
 * entry to an existing dropdown.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal static class BoxDropdownBuilder
{
    public static void AddEntry(this BoxPropertyDropdown e, string id, string name, string guid, string ifcClass)
    {
        // Appends straight to Entries, so unlike the builders below it does not pass through
        // PopulateEntries or touch SelectedEntry.
        e.Entries.Add(CustomColumnBuilder.CreateDropdownEntry(id, name, guid, ifcClass, 0, null));
    }


    public static BoxPropertyDropdown CreateDropdownFromData(List<string> pluginProjects)
    {
       

        List<BoxPropertyDropdownEntry> entries = new List<BoxPropertyDropdownEntry>();
        foreach (var project in pluginProjects)
        {
            // Each string serves as both the display name and the fourth argument, and the id
            // comes from the string's hash code.
            entries.Add(CustomColumnBuilder.CreateDropdownEntry(project.GetHashCode().ToString(), project, null, project, 0, null));
        }
        BoxPropertyDropdown outputDropdown = new BoxPropertyDropdown();
        BoxDropdownExtensions.PopulateEntries(outputDropdown, entries);
        // If SelectedEntry is still null after PopulateEntries, the first entry is selected; an
        // empty input list leaves it null.
        outputDropdown.SelectedEntry = outputDropdown.SelectedEntry ?? entries.FirstOrDefault();
        return outputDropdown;
    }


    public static BoxPropertyDropdown CreateDropdownFromData<T>(List<T> pluginProjects) where T : Plugin_AbstractData
    {
     


        List<BoxPropertyDropdownEntry> entries = new List<BoxPropertyDropdownEntry>();
        // A null list is treated like an empty one, giving a dropdown with no entries and no
        // selection.
        if (pluginProjects != null)
        {
            foreach (var project in pluginProjects)
            {
                entries.Add(CustomColumnBuilder.CreateDropdownEntry(project.GetHashCode().ToString(), project.Name, null, project.Guid, 0, null));
            }
        }


        BoxPropertyDropdown outputDropdown = new BoxPropertyDropdown();
        BoxDropdownExtensions.PopulateEntries(outputDropdown, entries);
        outputDropdown.SelectedEntry = outputDropdown.SelectedEntry ?? entries.FirstOrDefault();
        return outputDropdown;
    }


    public static BoxPropertyDropdown CreateDropdownFromItems(List<PluginData> items)
    {


        var itemEntries = new List<BoxPropertyDropdownEntry>();

        foreach (var item in items)
        {
            itemEntries.Add(CustomColumnBuilder.CreateDropdownEntry(item.GetHashCode().ToString(), item.Name, null, item.GetLabel(), 0, null));
        }

        BoxPropertyDropdown itemDropdown = new BoxPropertyDropdown();
        BoxDropdownExtensions.PopulateEntries(itemDropdown, itemEntries);
        itemDropdown.SelectedEntry = itemDropdown.SelectedEntry ?? itemEntries.FirstOrDefault();
        return itemDropdown;
    }

    public static BoxPropertyDropdown CreateDropdownFromMeasurements(List<TaskRecord> records)
    {


        var measurementEntries = new List<BoxPropertyDropdownEntry>();

        foreach (var record in records)
        {
            string nameFormat = FormatValueWithUnit(record.GetTitle(), record.GetAmount().Value);
            // The id is derived from the record code through DropdownHelpers.ComputeHash, and the
            // code itself is passed as the fourth argument.
            measurementEntries.Add(CustomColumnBuilder.CreateDropdownEntry(DropdownHelpers.ComputeHash(record.GetCode()).ToString(), nameFormat, null, record.GetCode(), 0, null));
        }

        BoxPropertyDropdown measurementDropdown = new BoxPropertyDropdown();
        BoxDropdownExtensions.PopulateEntries(measurementDropdown, measurementEntries);
        measurementDropdown.SelectedEntry = measurementDropdown.SelectedEntry ?? measurementEntries.FirstOrDefault();
        return measurementDropdown;
    }


    public static string FormatValueWithUnit(string name , double Weight)
    {
        string priortyText = name;
        // Appends the weight with two decimals using the invariant culture, so the decimal point
        // does not depend on the locale; for example "Wall" and 3.14159 give "Wall (3.14)".
        return priortyText + $" ({Weight.ToString("F2", CultureInfo.InvariantCulture)})";
    }
}
