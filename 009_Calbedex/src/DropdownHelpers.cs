/*
 * Static helpers for dropdown data. The main one builds a dropdown model whose options come from a
 * property definition's key/value pairs and whose original and selected entry come from one file's
 * key/value pair, using the key as both Id and Key.
 */
using System.Collections.Generic;
using System.Linq;

internal static class DropdownHelpers
{
    public static string SelectSegment(string key, string suffix, int index)
    {
        // A null suffix returns key unchanged and ignores index; otherwise an index past the last
        // variant makes ElementAt throw.
        if (suffix == null)
        {
            return key;
        }
        return KeyPairBuilder.BuildKeyVariants(key, suffix).ElementAt(index);
    }

    public static string GetBaseName(string path)
    {
        return System.IO.Path.GetFileNameWithoutExtension(path);
    }

    public static int ComputeHash(string value)
    {
        // A fixed seed, computed with wraparound, is added to the string's hash; a null value
        // throws.
        int seed = unchecked(-1407724873 * -1521134295);
        return seed + value.GetHashCode();
    }

    public static Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdown BuildDropdown(PropertyDefinition definition, IFileInfo file)
    {
        Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdown dropdown = new Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdown
        {
            OriginalKey = file?.GetKeyValue().Key,
            SelectedKey = file?.GetKeyValue().Key
        };
        List<Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry> entries;
        // A null definition or a null option list leaves Entries null rather than empty.
        if (definition == null)
        {
            entries = null;
        }
        else
        {
            List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString> options = definition.ReadDropdownPairs();
            if (options == null)
            {
                entries = null;
            }
            else
            {
                entries = options.Select(entry => new Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry
                {
                    Key = entry?.Key,
                    DisplayValue = entry?.Value,
                    Id = entry?.Key
                }).ToList();
            }
        }
        dropdown.Entries = entries;
        // SelectedEntry is always created, even for a null file, in which case all of its fields
        // are null.
        dropdown.SelectedEntry = new Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry
        {
            Id = file?.GetKeyValue().Key,
            DisplayValue = file?.GetKeyValue().Value,
            Key = file?.GetKeyValue().Key
        };
        return dropdown;
    }
}
