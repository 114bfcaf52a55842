/*
 * Exposes records, mapping contexts and candidate sources through the catalog interface; GetTags
 * and GetMappingContexts return the same list.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class RecordCatalog : IProjectCatalog
{
    private List<IFileMappingContext> _tags;

    public List<Record> Records { get; set; }

    public List<IFileMappingContext> GetTags()
    {
        return _tags;
    }

    public void SetTags(List<IFileMappingContext> tags)
    {
        _tags = tags;
    }

    public List<BoxFolderSource> Candidates { get; set; }

    public List<IFileMappingContext> GetMappingContexts()
    {
        return GetTags();
    }

    public int CountFor(EntityId id)
    {
        // Compares ids as long; returns -1 when Records is null or nothing matches.
        return Records?.FirstOrDefault(record => (long)record.uqt == (long)id)?.uqv ?? -1;
    }

    public bool HasAccess()
    {
        // Candidates must be set; an empty list gives false.
        return Candidates.Any(source => source.chc());
    }

    public List<IFileGroupItem> GetCatalogEntries()
    {
        return Candidates.Cast<IFileGroupItem>().ToList();
    }
}
