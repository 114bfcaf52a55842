/*
 * Maps native file GUIDs to the key of the selected Calbedex file entry. LoadMappings fills the
 * index, and the lookup methods can be called afterwards.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FileMappingIndex
{
    private readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

    public void LoadMappings(IEnumerable<PluginWeb_FileMappingData> mappingData)
    {
        if (mappingData == null)
        {
            return;
        }
        foreach (PluginWeb_FileMappingData mapping in mappingData)
        {
            // A repeated GUID overwrites the earlier entry. A missing file list or selection
            // stores a null key, so HasMapping returns true while GetMappedKey returns null. A
            // null GUID makes the dictionary indexer throw ArgumentNullException.
            this.mappings[mapping.NativeFileGuid] = mapping.CalbedexFiles?.SelectedEntry?.Key;
        }
    }

    public bool HasMapping(string fileGuid)
    {
        return this.mappings.ContainsKey(fileGuid);
    }

    public string GetMappedKey(string fileGuid)
    {
        string mappedKey;
        // Unknown GUIDs also yield null.
        return this.mappings.TryGetValue(fileGuid, out mappedKey) ? mappedKey : null;
    }
}
