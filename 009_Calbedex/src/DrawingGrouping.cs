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
    private DictionaryHolder m_fileOwningFolders;

    public List<PluginFileUpload> Items { get; set; } = new List<PluginFileUpload>();

    /// <summary>
    /// The uploaded sheets' drawing ids by native guid (primary) and the hashed viewport ids of
    /// the views placed on them (secondary); set by the presenter before the export.
    /// </summary>
    public DictionaryHolder GetFileOwningFolders()
    {
        return m_fileOwningFolders;
    }

    public void AdjustFileOwningFolders(DictionaryHolder fileOwningFolders)
    {
        m_fileOwningFolders = fileOwningFolders;
    }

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
}
