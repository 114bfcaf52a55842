/*
 * Gathers the state for one upload entry from a document view, an upload controller and an export
 * report. Initialize copies values from the view and controller into fields. It then builds model
 * items into Results and drawing items into ViewFilter, may load saved assets into links and the
 * two name lookups, and last calls the OnInitialized hook. GetAllItems, FindItem and
 * CollectEntities read Results and ViewFilter, which stay null until Initialize has built them.
 * Subclasses can override LoadSavedAssets and OnInitialized to change the final two steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal class UploadItem
{
    public List<PageOptions> attachments = new List<PageOptions>();
    /// <summary>
    /// links, nameById and namesByKey start empty and are replaced as a whole by LoadSavedAssets,
    /// so these initial instances survive only when saved assets are not loaded.
    /// </summary>
    public List<Annotation> links = new List<Annotation>();
    public Dictionary<long, string> nameById = new Dictionary<long, string>();
    public Dictionary<string, string> namesByKey = new Dictionary<string, string>();


    private bool isChecked;

    public bool IsChecked()
    {
        return this.isChecked;
    }

    public void SetChecked(bool value)
    {
        this.isChecked = value;
    }


    private string displayName;
    public string DisplayName
    {
        get
        {
            return this.displayName;
        }
        set
        {
            this.displayName = value;
        }
    }


    private string code;
    public string Code
    {
        get
        {
            return this.code;
        }
        set
        {
            this.code = value;
        }
    }

    private bool isLocked;

    public bool IsLocked()
    {
        return this.isLocked;
    }

    public void SetLocked(bool value)
    {
        this.isLocked = value;
    }


    private long revisionId;

    public long RevisionId()
    {
        return this.revisionId;
    }

    public void SetRevisionId(long value)
    {
        this.revisionId = value;
    }


    private long startNumber;
    public long StartNumber
    {
        get
        {
            return this.startNumber;
        }
        set
        {
            this.startNumber = value;
        }
    }


    private long endNumber;
    public long EndNumber
    {
        get
        {
            return this.endNumber;
        }
        set
        {
            this.endNumber = value;
        }
    }


    private EnvironmentSettings projectContext;
    public EnvironmentSettings ProjectContext
    {
        get
        {
            return this.projectContext;
        }
        set
        {
            this.projectContext = value;
        }
    }



    private IToggleSettings projectPhase;
    public IToggleSettings ProjectPhase
    {
        get
        {
            return this.projectPhase;
        }
        set
        {
            this.projectPhase = value;
        }
    }


    private LayoutOptions scopeSelection;

    public LayoutOptions ScopeSelection()
    {
        return this.scopeSelection;
    }

    public void SetScopeSelection(LayoutOptions value)
    {
        this.scopeSelection = value;
    }


    private bool hasDrawings;

    public bool HasDrawings()
    {
        return this.hasDrawings;
    }

    public void SetHasDrawings(bool value)
    {
        this.hasDrawings = value;
    }


    private ItemContainer results;
    public ItemContainer Results
    {
        get
        {
            return this.results;
        }
        set
        {
            this.results = value;
        }
    }


    private bool hasDrawingFile;

    public bool HasDrawingFile()
    {
        return this.hasDrawingFile;
    }

    public void SetHasDrawingFile(bool value)
    {
        this.hasDrawingFile = value;
    }


    private RenderContext viewFilter;
    public RenderContext ViewFilter
    {
        get
        {
            return this.viewFilter;
        }
        set
        {
            this.viewFilter = value;
        }
    }


    private AssetRuleModel disciplineSelection;

    public AssetRuleModel DisciplineSelection()
    {
        return this.disciplineSelection;
    }

    public void SetDisciplineSelection(AssetRuleModel value)
    {
        this.disciplineSelection = value;
    }


    private List<PluginBuildingData> entries;
    public List<PluginBuildingData> Entries
    {
        get
        {
            return this.entries;
        }
        set
        {
            this.entries = value;
        }
    }


    private string identifier;

    /// <summary>
    /// Assigned in Initialize from the controller's syncStrategy.
    /// </summary>
    public IModelConverter origin;


    public string Identifier()
    {
        return this.identifier;
    }

    public void SetIdentifier(string value)
    {
        this.identifier = value;
    }



    private EntityId? parentId;

    public EntityId? ParentId()
    {
        return this.parentId;
    }

    public void SetParentId(EntityId? value)
    {
        this.parentId = value;
    }


    private EntityId? modelId;

    public EntityId? ModelId()
    {
        return this.modelId;
    }

    public void SetModelId(EntityId? value)
    {
        this.modelId = value;
    }


    private string note;

    public string Note()
    {
        return this.note;
    }

    private void SetNote(string value)
    {
        this.note = value;
    }

    public FileRecord2 FindItem(string key)
    {
        // Searches model items before drawing items, comparing GetNativeFileGuid with ordinal,
        // case-sensitive string equality, and returns the first match or default when none
        // matches; a new combined list is built on every call.
        return this.GetAllItems().Find(item => item.GetNativeFileGuid() == key);
    }


    /// <summary>
    /// Runs as the last step of Initialize, after items and any saved assets exist; the base does
    /// nothing.
    /// </summary>
    protected virtual void OnInitialized(UploadController controller, IDocumentView view, ExportReport2 report, LayoutOptions range, IToggleSettings settings)
    {
    }


    protected virtual void LoadSavedAssets(UploadController controller, ExportReport2 report)
    {
        // Reassigns links and, through the out arguments, nameById and namesByKey, so earlier
        // contents of all three are discarded, not merged.
        this.links = CollectViewAssets.CollectAssets(controller, report, out this.nameById, out this.namesByKey);
    }

    public List<FileRecord2> GetAllItems()
    {
        // Model items come first and drawing items after, which is why FindItem prefers a model
        // match when both share a key.
        return Enumerable.Concat(this.Results.Items.Cast<FileRecord2>(), this.ViewFilter.Entries.Cast<FileRecord2>()).ToList();
    }

    public List<CadBoxFilter> CollectEntities()
    {
        List<CadBoxFilter> entities = new List<CadBoxFilter>();
        foreach (FileRecord2 item in this.GetAllItems())
        {
            // Items whose uoj is null are skipped, so the result can be shorter than GetAllItems
            // or empty.
            if (item.uoj != null)
            {
                entities.Add(item.uoj);
            }
        }
        return entities;
    }


    public void Initialize(UploadController controller, IDocumentView view, ExportReport2 report, LayoutOptions range, IToggleSettings settings)
    {
        this.Code = view.__nef8feb01d4a29fb10ea4e0d1();
        this.ProjectContext = view.GetEnvironmentSettings();
        this.SetRevisionId(view.__nc6b5e8cddcd10c89382c9d72().jin().uyf);
        // The locked flag must be set before both Build calls, which pass IsLocked on to the item
        // importers.
        this.SetLocked(view.__nc6b5e8cddcd10c89382c9d72().jin().foh());
        this.DisplayName = view.__nc6b5e8cddcd10c89382c9d72().jin().uyj;
        this.ProjectPhase = settings;
        // ScopeSelection must be set before BuildModelItems, which reads its surroundings flag.
        this.SetScopeSelection(range);
        this.SetIdentifier(controller.GetUploadTarget());
        this.SetDisciplineSelection(controller.Selection);
        this.EndNumber = controller.Session.ure;
        this.StartNumber = controller.Session.urd;
        this.origin = controller.syncStrategy;
        // Model items are built before drawing items; both read controller.PendingFiles, split by
        // IsModel and IsDrawing.
        this.BuildModelItems(controller, report);
        this.BuildDrawingItems(controller, report);
        // Saved assets are loaded only when the range reports GetLevelsAllowed(); otherwise links and the
        // lookups keep their empty defaults.
        if (range.GetLevelsAllowed())
        {
            this.LoadSavedAssets(controller, report);
        }
        this.OnInitialized(controller, view, report, range, settings);
    }

    private void BuildModelItems(UploadController controller, ExportReport2 report)
    {
        // Categories and configuration are checked before ComputeLocation, which reads
        // controller.Configuration.
        ArgumentGuards.ThrowIfEmpty<CadModel2>(report.GetCategories(), ResourceStringLoader.LookupString(1372578809), ResourceStringLoader.LookupString(1372578768));
        ArgumentGuards.ThrowIfNull<AppConfig>(controller.Configuration, ResourceStringLoader.LookupString(1372578726), ResourceStringLoader.LookupString(1372578719));
        double scale;
        Vector32 offset;
        // The scale and offset computed here are applied to every model's building data by
        // BuildBuildingData.
        controller.Configuration.ComputeLocation(out scale, out offset);
        this.Entries = BuildBuildingData(report.GetCategories(), controller.AllFiles, scale, offset);
        this.Results = new ItemContainer();
        // Only files reporting IsModel become model items; a file reporting neither IsModel nor
        // IsDrawing lands in neither list.
        List<PluginWeb_File> modelFiles = controller.PendingFiles.Where(file => file.IsModel()).ToList();
        List<PluginStatusData> sections = report.GetSections();
        // A null ScopeSelection turns into false through ?. and ??, so scoping is off unless a
        // selection reports surroundings.
        bool scoped = this.ScopeSelection()?.GetSurroundings() ?? false;
        this.Results.Items = PluginFileImporter.BuildFileItems(modelFiles, report.GetCategories(), sections, scoped, this.IsLocked());
        // True when at least one built item has uoi equal to ViewFileType.Model; with no model
        // files it stays false.
        this.SetHasDrawings(this.Results.Items.Exists(item => item.uoi == ViewFileType.Model));
    }

    private static List<PluginBuildingData> BuildBuildingData(IReadOnlyList<CadModel2> models, IReadOnlyList<PluginWeb_File> files, double scale, Vector32 offset)
    {
        List<PluginBuildingData> result = new List<PluginBuildingData>();
        foreach (CadModel2 model in models)
        {
            // Each model is paired with the first file having the same NativeFileGuid; when none
            // matches, null is passed on. The result keeps the models' order, one entry per model.
            PluginWeb_File file = files.FirstOrDefault(f => f.NativeFileGuid == model.Guid);
            PluginBuildingData data = PluginBuildingData.CreateFromPluginFile(model, file, scale, offset);
            result.Add(data);
        }
        return result;
    }

    private void BuildDrawingItems(UploadController controller, ExportReport2 report)
    {
        // Set from PendingFiles alone, whether or not any drawing entries get built below.
        bool hasDrawingFile = controller.PendingFiles.Exists(file => file.IsDrawing());
        this.SetHasDrawingFile(hasDrawingFile);
        RenderContext context = new RenderContext();
        // Labels are set on the new context before it replaces ViewFilter, so the stored context
        // already has its labels.
        context.SetLabels(controller.GetPropertyLookup());
        this.ViewFilter = context;
        List<PluginWeb_File> drawingFiles = controller.PendingFiles.Where(file => file.IsDrawing()).ToList();
        this.ViewFilter.Entries = PluginFileImporter.BuildBoxFiles(drawingFiles, report.GetItems(), this.IsLocked());
        PluginWeb_DisciplineSelection selection = controller.Selection.GetActiveSelection();
        // With no active selection both header and footer get DisciplineValue(null, null);
        // otherwise the header takes the discipline pair and the footer the sub-discipline pair.
        this.ViewFilter.SetHeaderStyle(new DisciplineValue(selection != null ? selection.Discipline : null, selection != null ? selection.ConstantValueDiscipline : null));
        this.ViewFilter.SetFooterStyle(new DisciplineValue(selection != null ? selection.SubDiscipline : null, selection != null ? selection.ConstantValueSubDiscipline : null));
    }
}
