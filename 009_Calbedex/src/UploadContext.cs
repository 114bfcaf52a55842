/*
 * Holds the mutable state of one upload, filled by Initialize from the session, view host, import
 * result, layout and display options. Initialize copies plain values first, then builds model
 * items and file entries in LoadModels and drawing items in LoadDrawings, then optionally gathers
 * excluded elements, and finally calls the OnInitialized hook. LoadModels and LoadDrawings both
 * read values set earlier in Initialize, so the order of its steps matters. CollectEntries,
 * FindEntry and GetPreviews all read Result and Grouping, so they depend on Initialize having run.
 * Subclasses customise the process through the two virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal class UploadContext
{
    private bool isLoaded;
    private string sourceName;
    private string ownerName;
    private bool includeHidden;
    private long revision;
    private long rangeStart;
    private long rangeEnd;
    private BuildConfiguration header;
    private IDisplayOptions options;
    private LayoutOptions filter;
    private bool hasModels;
    private ItemList2 result;
    private bool hasDrawings;
    private DrawingGrouping grouping;
    private UploadConfiguration disciplineSource;
    private List<PluginFileEntry> entries;
    private string key;
    /// <summary>
    /// Initialize does not assign these; they change only through their setters.
    /// </summary>
    private Identifier2? firstValue;
    private Identifier2? lastValue;
    /// <summary>
    /// Assigned from session.Exporter during Initialize.
    /// </summary>
    public IIdListConverter source;
    private string label;

    /// <summary>
    /// When OnLoadingResults runs, outputs is replaced by its return value and the two dictionaries
    /// by its out parameters, so these initial instances are discarded.
    /// </summary>
    public List<UploadSettings2> messages = new List<UploadSettings2>();

    public List<Annotation> outputs = new List<Annotation>();

    public Dictionary<long, string> namesById = new Dictionary<long, string>();

    public Dictionary<string, string> aliases = new Dictionary<string, string>();

    public bool GetIsLoaded()
    {
        return isLoaded;
    }

    public void SetIsLoaded(bool value)
    {
        isLoaded = value;
    }

    public string SourceName
    {
        get
        {
            return sourceName;
        }
        set
        {
            sourceName = value;
        }
    }

    public string OwnerName
    {
        get
        {
            return ownerName;
        }
        set
        {
            ownerName = value;
        }
    }

    public bool GetIncludeHidden()
    {
        return includeHidden;
    }

    public void SetIncludeHidden(bool value)
    {
        includeHidden = value;
    }

    public long GetRevision()
    {
        return revision;
    }

    public void SetRevision(long value)
    {
        revision = value;
    }

    public long RangeStart
    {
        get
        {
            return rangeStart;
        }
        set
        {
            rangeStart = value;
        }
    }

    public long RangeEnd
    {
        get
        {
            return rangeEnd;
        }
        set
        {
            rangeEnd = value;
        }
    }

    public BuildConfiguration Header
    {
        get
        {
            return header;
        }
        set
        {
            header = value;
        }
    }

    public IDisplayOptions Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }

    public LayoutOptions GetFilter()
    {
        return filter;
    }

    public void SetFilter(LayoutOptions value)
    {
        filter = value;
    }

    public bool GetHasModels()
    {
        return hasModels;
    }

    public void SetHasModels(bool value)
    {
        hasModels = value;
    }

    public ItemList2 Result
    {
        get
        {
            return result;
        }
        set
        {
            result = value;
        }
    }

    public bool GetHasDrawings()
    {
        return hasDrawings;
    }

    public void SetHasDrawings(bool value)
    {
        hasDrawings = value;
    }

    public DrawingGrouping Grouping
    {
        get
        {
            return grouping;
        }
        set
        {
            grouping = value;
        }
    }

    public UploadConfiguration GetDisciplineSource()
    {
        return disciplineSource;
    }

    public void SetDisciplineSource(UploadConfiguration value)
    {
        disciplineSource = value;
    }

    public List<PluginFileEntry> Entries
    {
        get
        {
            return entries;
        }
        set
        {
            entries = value;
        }
    }

    public string GetKey()
    {
        return key;
    }

    public void SetKey(string value)
    {
        key = value;
    }

    public Identifier2? GetFirstValue()
    {
        return firstValue;
    }

    public void SetFirstValue(Identifier2? value)
    {
        firstValue = value;
    }

    public Identifier2? GetLastValue()
    {
        return lastValue;
    }

    public void SetLastValue(Identifier2? value)
    {
        lastValue = value;
    }

    public string GetLabel()
    {
        return label;
    }

    private void SetLabel(string value)
    {
        label = value;
    }

    /// <summary>
    /// Matches an entry's native file GUID to the name by exact string equality and returns null
    /// when no entry matches; the candidate list is rebuilt on every call.
    /// </summary>
    public UploadedFileBase FindEntry(string name)
    {
        return CollectEntries().Find(entry => entry.GetNativeFileGuid() == name);
    }

    /// <summary>
    /// Empty by default; it runs last in Initialize, so overrides see fully loaded state.
    /// </summary>
    protected virtual void OnInitialized(UploadSession session, IViewHost host, ImportResult importResult, LayoutOptions layout, IDisplayOptions displayOptions)
    {
    }

    protected virtual void OnLoadingResults(UploadSession session, ImportResult importResult)
    {
        outputs = FileExclusionHelper.CollectElements(session, importResult, out namesById, out aliases);
    }

    /// <summary>
    /// Model items come first, then drawing items. Both Result and Grouping must already be set, so
    /// calling this before Initialize throws NullReferenceException.
    /// </summary>
    public List<UploadedFileBase> CollectEntries()
    {
        IEnumerable<UploadedFileBase> models = Result.Items.Cast<UploadedFileBase>();
        return models.Concat(Grouping.Items.Cast<UploadedFileBase>()).ToList();
    }

    public List<BoxPropertyFilter> GetPreviews()
    {
        List<BoxPropertyFilter> previews = new List<BoxPropertyFilter>();
        foreach (UploadedFileBase entry in CollectEntries())
        {
            // Entries without a preview are skipped, so the result can be shorter than
            // CollectEntries and can be empty.
            if (entry.Preview == null)
            {
                continue;
            }
            previews.Add(entry.Preview);
        }
        return previews;
    }

    public void Initialize(UploadSession session, IViewHost host, ImportResult importResult, LayoutOptions layout, IDisplayOptions displayOptions)
    {
        OwnerName = host.GetRootPath();
        Header = host.GetPanel();
        // The revision is taken from the source's file size.
        SetRevision(host.GetState().GetSource().FileSize);
        SetIncludeHidden(host.GetState().GetSource().HasFreeAccess());
        SourceName = host.GetState().GetTitle();
        Options = displayOptions;
        // The include-hidden flag and the filter must be set before LoadModels and LoadDrawings,
        // which read them.
        SetFilter(layout);
        SetKey(session.GetUploadName());
        SetDisciplineSource(session.Disciplines);
        // RangeEnd takes the second stamp and RangeStart the first.
        RangeEnd = session.Target.SecondStamp;
        RangeStart = session.Target.FirstStamp;
        source = session.Exporter;
        LoadModels(session, importResult);
        LoadDrawings(session, importResult);
        // Excluded elements are gathered only when the site allows levels; otherwise outputs,
        // namesById and aliases keep whatever they held before.
        if (layout.GetLevelsAllowed())
        {
            OnLoadingResults(session, importResult);
        }
        OnInitialized(session, host, importResult, layout, displayOptions);
    }

    private void LoadModels(UploadSession session, ImportResult importResult)
    {
        // Throws when there are no records or the log is null. By this point Initialize has
        // already overwritten the simple fields, but Entries, Result and Grouping are still
        // unchanged.
        ArgumentGuard.RequireNotEmpty<PluginConfig>(importResult.GetRecords(), StringTable.Get(1874073026), StringTable.Get(1874073065));
        ArgumentGuard.RequireNotNull<TreeSelection>(session.Log, StringTable.Get(1874073015), StringTable.Get(1874072992));
        double scale;
        Vector32 location;
        // One scale and location are computed once and shared by every file entry.
        session.Log.ComputeLocation(out scale, out location);
        Entries = BuildEntries(importResult.GetRecords(), session.Files, scale, location);
        Result = new ItemList2();
        List<PluginWeb_File> modelFiles = session.SelectedFiles.Where(file => file.IsModel()).ToList();
        List<PluginData> notes = importResult.GetNotes();
        // A null filter counts as no surroundings.
        bool surroundings = GetFilter()?.GetSurroundings() ?? false;
        Result.Items = UploadMapper.BuildModelItems(modelFiles, importResult.GetRecords(), notes, surroundings, GetIncludeHidden());
        // True only when at least one item is of type Model; other asset types alone leave it
        // false.
        SetHasModels(Result.Items.Exists(item => item.FileAssetType == ModelType.Model));
    }

    /// <summary>
    /// Builds one entry per config, in config order. Each config is paired with the first file
    /// whose native GUID matches, or with null when none matches, and Create receives that null.
    /// </summary>
    private static List<PluginFileEntry> BuildEntries(IReadOnlyList<PluginConfig> configs, IReadOnlyList<PluginWeb_File> files, double scale, Vector32 location)
    {
        List<PluginFileEntry> result = new List<PluginFileEntry>();
        foreach (PluginConfig config in configs)
        {
            PluginWeb_File file = files.FirstOrDefault(candidate => candidate.NativeFileGuid == config.Guid);
            PluginFileEntry entry = PluginFileEntry.Create(config, file, scale, location);
            result.Add(entry);
        }
        return result;
    }

    private void LoadDrawings(UploadSession session, ImportResult importResult)
    {
        // This reflects the selected files, not the built items, so it can be true while
        // Grouping.Items ends up empty.
        bool anyDrawing = session.SelectedFiles.Exists(file => file.IsDrawing());
        SetHasDrawings(anyDrawing);
        DrawingGrouping drawingGrouping = new DrawingGrouping();
        drawingGrouping.SetChangeLookup(session.GetChangeLookup());
        Grouping = drawingGrouping;
        List<PluginWeb_File> drawings = session.SelectedFiles.Where(file => file.IsDrawing()).ToList();
        Grouping.Items = UploadMapper.BuildUploadItems(drawings, importResult.GetRows(), GetIncludeHidden());
        // With no active selection, both the discipline pair and the sub-discipline pair get null
        // for both their values.
        PluginWeb_DisciplineSelection selection = session.Disciplines.GetActiveSelection();
        Grouping.SetDiscipline(new TitleSubtitlePair(selection != null ? selection.Discipline : null, selection != null ? selection.ConstantValueDiscipline : null));
        Grouping.SetSubDiscipline(new TitleSubtitlePair(selection != null ? selection.SubDiscipline : null, selection != null ? selection.ConstantValueSubDiscipline : null));
    }
}
