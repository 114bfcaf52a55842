using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// Writes delimited text rows.
/// </summary>
internal sealed class CsvRowWriter : RecordWriterBase, IDisposable
{
    private TextWriter _writer;
    private string _toQuoteString;
    private string _delimiter;
    private string _toQuoteDelimited;

    public CsvRowWriter(TextWriter writer)
    {
        _writer = writer;
    }

    public CsvRowWriter(string path)
    {
        _writer = new StreamWriter(path);
    }

    public void WriteRow(IEnumerable<string> row)
    {
        if (row == null)
        {
            throw new ArgumentNullException(StringResolver.ResolveString(-1736915217));
        }

        // The quote, escaped and delimited formats are rebuilt only when the delimiter has changed
        // since the previous row, which is tracked by comparing the first character of the cached
        // string.
        if (_toQuoteString == null || _toQuoteString[0] != GetDelimiter())
        {
            _toQuoteString = string.Format(StringResolver.ResolveString(-1736915230),
                GetDelimiter());

            _toQuoteDelimited = string.Format(StringResolver.ResolveString(-1736915212),
                GetDelimiter());

            _delimiter = string.Format(StringResolver.ResolveString(-1736915255),
                GetDelimiter());
        }

        bool firstColumn = true;

        // A null value inside the row throws at IndexOfAny. Only a null row is checked up front.
        foreach (string value in row)
        {
            // add separator if this isn't the first value
            if (!firstColumn)
            {
                _writer.Write(GetSeparator());
            }

            // Values that contain none of the special characters are written raw. Only the others
            // are wrapped and have their quote characters escaped.
            if (value.IndexOfAny(CharactersToQuote) == -1)
            {
                // no quotes needed
                _writer.Write(value);
            }
            else
            {
                // quote and escape quote characters that are within
                _writer.Write(_delimiter, value.Replace(_toQuoteString, _toQuoteDelimited));
            }

            firstColumn = false;
        }

        // A row always ends with a line break, even when it is empty.
        _writer.WriteLine();
    }

    public void Dispose()
    {
        // The writer is disposed even when a caller passed it in, so the caller's TextWriter is
        // closed too.
        _writer.Dispose();
    }
}

/// <summary>
/// Builds dropdowns for the host UI.
/// </summary>
internal static class DropdownExtensions
{
    public static void AddEntry(this CAD_Dropdown dropdown, string id, string label, string description, string value)
    {
        dropdown.Entries.Add(DropdownEntryFactory.Create(id, label, description, value));
    }

    public static CAD_Dropdown CreateDropdown(List<string> items)
    {
        List<CAD_DropdownEntry> entries = new List<CAD_DropdownEntry>();

        foreach (string item in items)
        {
            // The entry id comes from string.GetHashCode, which can differ between runs and can
            // repeat for different strings. Duplicate items get the same id.
            entries.Add(DropdownEntryFactory.Create(item.GetHashCode().ToString(), item, null, item));
        }

        CAD_Dropdown dropdown = new CAD_Dropdown();
        AssetTypeParser.SetEntries(dropdown, entries);
        // The first entry is chosen only when SetEntries left nothing selected. With no items, the
        // selection stays null.
        dropdown.SelectedEntry = dropdown.SelectedEntry ?? entries.FirstOrDefault();
        return dropdown;
    }

    public static CAD_Dropdown CreateDropdown<T>(List<T> items) where T : Plugin_AbstractData
    {
        List<CAD_DropdownEntry> entries = new List<CAD_DropdownEntry>();

        // A null list gives an empty dropdown here. The other overloads throw on null.
        if (items != null)
        {
            foreach (T item in items)
            {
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
            // Elevation.Value throws if the level has no elevation.
            string label = FormatLabel(level.Name, level.Elevation.Value);
            // The id comes from the level's unique id, so it stays the same across calls, unlike
            // the hash-based ids above.
            entries.Add(DropdownEntryFactory.Create(IdGenerator.Generate(level.GetUniqueId()).ToString(), label, null, level.GetUniqueId()));
        }

        CAD_Dropdown dropdown = new CAD_Dropdown();
        AssetTypeParser.SetEntries(dropdown, entries);
        dropdown.SelectedEntry = dropdown.SelectedEntry ?? entries.FirstOrDefault();
        return dropdown;
    }

    public static string FormatLabel(string name, double value)
    {
        // The number is formatted with the invariant culture, so the label text does not depend on
        // the machine's locale.
        return name + StringResolver.ResolveString(-1736874674) +
            value.ToString(StringResolver.ResolveString(-1736874681), CultureInfo.InvariantCulture) +
            StringResolver.ResolveString(-1736874662);
    }
}

/// <summary>
/// A single dropdown entry.
/// </summary>
public sealed class DropdownEntryModel
{
    private int m_ordinal;
    private int m_level;
    private string m_name;
    private string m_description;
    private string m_tooltip;

    public int GetOrdinal()
    {
        return m_ordinal;
    }

    public void SetOrdinal(int ordinal)
    {
        m_ordinal = ordinal;
    }

    public int GetLevel()
    {
        return m_level;
    }

    public void SetLevel(int level)
    {
        m_level = level;
    }

    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }

    public string GetDescription()
    {
        return m_description;
    }

    public void SetDescription(string description)
    {
        m_description = description;
    }

    public string GetTooltip()
    {
        return m_tooltip;
    }

    public void SetTooltip(string tooltip)
    {
        m_tooltip = tooltip;
    }
}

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
