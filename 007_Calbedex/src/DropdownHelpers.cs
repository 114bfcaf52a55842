/*
 * Helpers for property dropdowns and names. They pick one segment out of a name's variants, strip
 * a file path to its stem, offset a string hash, and turn a file node's property pairs into a
 * dropdown. The dropdown's original and selected keys come from the selected display info.
 */
using System.IO;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal static class DropdownHelpers
{
    public static string GetSegment(string name, string separator, int index)
    {
        // With a null separator the whole name is returned and the index is ignored.
        if (separator == null)
        {
            return name;
        }

        // ElementAt throws if index is outside the range of variants produced for this name and
        // separator.
        return NameVariants.Build(name, separator).ElementAt(index);
    }

    public static string GetFileStem(string path)
    {
        return Path.GetFileNameWithoutExtension(path);
    }

    public static int GetStableHash(string value)
    {
        // The unchecked product is a fixed constant, so each result equals the string's own hash
        // plus the same offset. A null value throws.
        return unchecked(-1407724873 * -1521134295) + value.GetHashCode();
    }

    public static BoxPropertyDropdown ToDropdown(IFileNode node, IDisplayInfo selected)
    {
        var dropdown = new BoxPropertyDropdown
        {
            OriginalKey = selected != null ? selected.GetKeyValue().Key : null,
            SelectedKey = selected != null ? selected.GetKeyValue().Key : null
        };

        // A null node or null property list leaves Entries null rather than empty.
        dropdown.Entries = node?.GetProperties()?.Select(EntryMapper.EntryInstance.ToEntry).ToList();

        // SelectedEntry is always created; with no selection all three of its fields are null.
        dropdown.SelectedEntry = new BoxPropertyDropdownEntry
        {
            Id = selected != null ? selected.GetKeyValue().Key : null,
            DisplayValue = selected != null ? selected.GetKeyValue().Value : null,
            Key = selected != null ? selected.GetKeyValue().Key : null
        };

        return dropdown;
    }

    private sealed class EntryMapper
    {
        public static readonly EntryMapper EntryInstance = new EntryMapper();

        internal BoxPropertyDropdownEntry ToEntry(KeyValueStringString pair)
        {
            // A null pair yields an entry whose fields are all null. Id always mirrors Key.
            var entry = new BoxPropertyDropdownEntry();
            entry.Key = pair?.Key;
            entry.DisplayValue = pair?.Value;
            entry.Id = pair?.Key;
            return entry;
        }
    }
}
