using System.Collections.Generic;

/// <summary>
/// The drawings of an upload: their upload items, the discipline pairs they get, and the lookup
/// of drawing ids already known to the platform (drawing external id -> description).
/// </summary>
internal sealed class DrawingGrouping
{
    private Dictionary<string, string> m_changeLookup = new Dictionary<string, string>();
    private TitleSubtitlePair m_discipline;
    private TitleSubtitlePair m_subDiscipline;
    private DictionaryHolder m_owningFolders;

    public List<PluginFileUpload> Items { get; set; } = new List<PluginFileUpload>();

    public Dictionary<string, string> GetChangeLookup()
    {
        return m_changeLookup;
    }

    /// <summary>A null lookup counts as empty.</summary>
    public void SetChangeLookup(Dictionary<string, string> changeLookup)
    {
        m_changeLookup = changeLookup ?? new Dictionary<string, string>();
    }

    public TitleSubtitlePair GetDiscipline()
    {
        return m_discipline;
    }

    public void SetDiscipline(TitleSubtitlePair discipline)
    {
        m_discipline = discipline;
    }

    public TitleSubtitlePair GetSubDiscipline()
    {
        return m_subDiscipline;
    }

    public void SetSubDiscipline(TitleSubtitlePair subDiscipline)
    {
        m_subDiscipline = subDiscipline;
    }

    /// <summary>
    /// The drawings' id map that the sheet export reads: native file guid -> drawing id, and item
    /// name -> hashed id; null until the upload presenter sets it.
    /// </summary>
    public DictionaryHolder GetFileOwningFolders()
    {
        return m_owningFolders;
    }

    public void AdjustFileOwningFolders(DictionaryHolder owningFolders)
    {
        m_owningFolders = owningFolders;
    }
}
