using System.Collections.Generic;

/// <summary>
/// How a plugin item matched the platform's items (ItemLookup.Resolve). The mapping code names the
/// same three outcomes in three ways: a single name match is auto-mapped and needs no dropdown
/// (config only), several matches are unresolved and must be resolved (process only), and no match
/// makes a new item (upload).
/// </summary>
internal enum MappingStatus
{
    NotFound,
    SingleMatch,
    MultipleMatches,
    Upload = NotFound,
    AutoMapped = SingleMatch,
    ConfigOnly = SingleMatch,
    Unresolved = MultipleMatches,
    ProcessOnly = MultipleMatches
}

/// <summary>
/// The outcome of matching one plugin item against the platform's items: the status, the items
/// whose id matched, those of them whose name matched too, and the one selected (only for a single
/// name match).
/// </summary>
internal sealed class FolderCollection<T>
{
    private readonly MappingStatus status;
    private readonly List<T> candidates;
    private readonly List<T> matches;
    private readonly T selected;

    public FolderCollection(MappingStatus status)
        : this(status, new List<T>(), new List<T>(), default(T))
    {
    }

    public FolderCollection(MappingStatus status, List<T> candidates, List<T> matches, T selected)
    {
        this.status = status;
        this.candidates = candidates;
        this.matches = matches;
        this.selected = selected;
    }

    public MappingStatus GetStatus() => status;

    /// <summary>
    /// The items whose id matched.
    /// </summary>
    public List<T> GetCandidates() => candidates;

    public T GetSelected() => selected;
}
