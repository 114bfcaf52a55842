/*
 * Keeps the state of one upload dialog: the transfer session, the file list, a pending upload, the
 * layout, the selection, and the custom properties that describe and edit the files. Configure
 * must run before InitializeSyncStrategy, which reads the session's byte counters, and
 * InitializeSyncStrategy before BuildViewData, which checks each category's work items through the
 * chosen converter and splits them into groups and elements. RefreshPropertyCache then builds the
 * revision lookup and the selection from the newest record, and LoadFiles needs that selection to
 * map the report into AllFiles. BuildCustomProperties merges three property sources, and
 * ApplyCustomProperties and ApplyPropertyEditability push those properties onto the files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class UploadController
{
    // Dependencies
    private readonly ReferenceRegistry pageCache;

    private readonly DropdownContext settingsStore;

    // Runtime data
    private TransferState session;

    private string folderPath;

    /// <summary>
    /// Public and empty until LoadFiles replaces the whole list. Every lookup by guid or predicate
    /// searches this list.
    /// </summary>
    public List<PluginWeb_File> AllFiles = new List<PluginWeb_File>();

    /// <summary>
    /// Set together with the upload target and the pending flag by SetPendingFiles. Nothing in this
    /// class clears the flag again.
    /// </summary>
    private List<PluginWeb_File> pendingFiles;

    private string uploadTarget;

    private bool hasPendingUpload;

    /// <summary>
    /// ApplyCustomProperties reads its CustomColumns, so ApplyUploadLayout has to run before it.
    /// </summary>
    private PluginWeb_UploadLayout uploadLayout;

    private List<PluginWeb_Folder> folders;

    /// <summary>
    /// Filled by RefreshPropertyCache with the authors of every record modified within 30 seconds
    /// of the newest one. An author can appear more than once.
    /// </summary>
    public List<string> ItemNames = new List<string>();

    /// <summary>
    /// Replaced only when ApplyTupleEntries gets a non-null filter state from the repository.
    /// </summary>
    private IItemCollector folderTree;

    /// <summary>
    /// Work items without drawing info. BuildViewData refills it, and LoadFiles reads it.
    /// </summary>
    private List<LayoutRecord> groups = new();

    /// <summary>
    /// Work items that have drawing info. These are the source for the property lookup and the
    /// newest-record search in RefreshPropertyCache.
    /// </summary>
    private List<ProductDetails> elements = new();

    /// <summary>
    /// Maps each element revision to the path of the first element with that revision. It stays
    /// null until RefreshPropertyCache runs.
    /// </summary>
    private Dictionary<string, string> propertyLookup;

    /// <summary>
    /// Stays null until RefreshPropertyCache creates it. ApplyDisciplineSelection, ApplyPreset and
    /// LoadFiles rely on that having happened.
    /// </summary>
    private AssetRuleModel selection;

    private List<KeyValueStringString> keyValues = new();

    /// <summary>
    /// Stays null until BuildCustomProperties runs. Only GetCustomProperties falls back to an empty
    /// list.
    /// </summary>
    private List<PluginPropertyHandler> customProperties;

    /// <summary>
    /// Set by BuildViewData and read by DisableRoomPreview, so that method needs BuildViewData to
    /// have run.
    /// </summary>
    public LayoutOptions uploadResult;

    private AppConfig configuration;

    /// <summary>
    /// Chosen by InitializeSyncStrategy and used by BuildViewData to check the external ids of work
    /// items.
    /// </summary>
    public IModelConverter syncStrategy;

    /// <summary>
    /// Creates the configuration, page cache and settings store. All other state keeps its initial
    /// value until the runtime methods fill it.
    /// </summary>
    public UploadController()
    {
        Configuration = new AppConfig();
        pageCache = new ReferenceRegistry();
        settingsStore = new DropdownContext();
    }

    public ReferenceRegistry GetPageCache() => pageCache;

    public DropdownContext GetSettingsStore() => settingsStore;

    public TransferState Session
    {
        get => session;
        private set => session = value;
    }

    public string GetFolderPath() => folderPath;

    public void SetFolderPath(string path) => folderPath = path;

    public List<PluginWeb_File> PendingFiles
    {
        get => pendingFiles;
        private set => pendingFiles = value;
    }

    public string GetUploadTarget() => uploadTarget;

    private void SetUploadTarget(string target) => uploadTarget = target;

    public bool HasPendingUpload
    {
        get => hasPendingUpload;
        private set => hasPendingUpload = value;
    }

    internal PluginWeb_UploadLayout GetUploadLayout() => uploadLayout;

    private void SetUploadLayout(PluginWeb_UploadLayout uploadLayout) => this.uploadLayout = uploadLayout;

    public List<PluginWeb_Folder> GetFolders() => folders;

    public void SetFolders(List<PluginWeb_Folder> folders) => this.folders = folders;

    public IItemCollector GetFolderTree() => folderTree;

    private void SetFolderTree(IItemCollector folderTree) => this.folderTree = folderTree;

    public List<LayoutRecord> GetGroups() => groups;

    public void SetGroups(List<LayoutRecord> groups) => this.groups = groups;

    public List<ProductDetails> GetElements() => elements;

    public void SetElements(List<ProductDetails> elements) => this.elements = elements;

    public Dictionary<string, string> GetPropertyLookup() => propertyLookup;

    private void SetPropertyLookup(Dictionary<string, string> propertyLookup) => this.propertyLookup = propertyLookup;

    public AssetRuleModel Selection
    {
        get => selection;
        private set => selection = value;
    }

    public List<KeyValueStringString> GetKeyValues() => keyValues;

    private void SetKeyValues(List<KeyValueStringString> keyValues) => this.keyValues = keyValues;

    public AppConfig Configuration
    {
        get => configuration;
        private set => configuration = value;
    }

    // Runtime methods

    public void Configure(TransferState session, string folderPath)
    {
        Session = session;
        SetFolderPath(folderPath);
    }

    public IDrawingInfo FindFile(string nativeFileGuid)
    {
        // Returns the file as its drawing-info interface, or null when no file has that guid.
        PluginWeb_File pluginWebFile = FindFileByGuid(nativeFileGuid);
        return pluginWebFile;
    }

    internal PluginWeb_File FindFileByGuid(string nativeFileGuid)
    {
        // List.Find returns the first match, so if two files share a guid the earlier one in
        // AllFiles wins.
        return AllFiles.Find(e => e.NativeFileGuid == nativeFileGuid);
    }

    public PluginWeb_File FindFirstFile(Predicate<PluginWeb_File> match) => AllFiles.Find(match);

    public List<PluginWeb_File> FindAllFiles(Predicate<PluginWeb_File> match) => AllFiles.FindAll(match);

    public void SetPendingFiles(List<PluginWeb_File> files, string target)
    {
        // The files, the target and the flag change together, so HasPendingUpload is true whenever
        // a pending list has been handed over.
        PendingFiles = files;
        SetUploadTarget(target);
        HasPendingUpload = true;
    }

    internal void ApplyUploadLayout(PluginWeb_UploadLayout layout)
    {
        SetUploadLayout(layout);
    }

    public void ApplyDisciplineSelection(PluginWeb_DisciplineSelection disciplineSelection)
    {
        // Needs Selection to exist, which means RefreshPropertyCache must have run.
        Selection.SetActiveSelection(disciplineSelection);
    }

    public void ApplyPreset(string preset)
    {
        Selection.SetSource(preset);
    }

    /// <summary>
    /// Starts from a default selection and passes the value to it. If that call throws, the error
    /// is logged and the default selection is returned anyway, so the caller always gets an object
    /// back.
    /// </summary>
    public AssetRuleModel CreateSelection(string value)
    {
        AssetRuleModel result = CreateDefaultSelection();
        try
        {
            result.__na2e76f749868e4bf0ef4422b(value);
        }
        catch (Exception e)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372554799), e);
        }

        return result;
    }

    protected AssetRuleModel CreateDefaultSelection() => new AssetRuleModel();

    /// <summary>
    /// Uses the field directly, so BuildCustomProperties must run first. The same holds for
    /// FindCustomProperty.
    /// </summary>
    public List<PluginPropertyHandler> FindAllCustomProperties(Predicate<PluginPropertyHandler> match) => customProperties.FindAll(match);
    
    public PluginPropertyHandler FindCustomProperty(Predicate<PluginPropertyHandler> match) => customProperties.Find(match);

    public List<PluginPropertyHandler> GetCustomProperties() => customProperties ?? new List<PluginPropertyHandler>();

    public TProperty FindCustomPropertyById<TProperty>(Calbedex.Plugins.Core.Upload.Dialog.Properties.CustomPropertyId propertyId)
        where TProperty : PluginPropertyHandler =>
        GetCustomProperties().FirstOrDefault(f => (long)f.GetDefinitionId() == (int)propertyId) as TProperty;

    public List<PluginPropertyHandler> BuildCustomProperties(ItemListBase itemList, IItemCollector collector, ServiceAccessor accessor)
    {
        // The merged order is list items, then collector columns, then metadata names. The merged
        // list is stored in customProperties, and that same list is returned.
        List<PluginPropertyHandler> listedProperties = itemList.ListItems();
        List<PluginPropertyHandler> collectedProperties = CreateCollectorProperties(collector);
        List<PluginPropertyHandler> metadataProperties = CreateMetadataProperties(accessor);

        customProperties = listedProperties.Concat(collectedProperties).Concat(metadataProperties).ToList();

        return customProperties;
    }

    private static List<PluginPropertyHandler> CreateCollectorProperties(IItemCollector collector)
    {
        List<PluginPropertyHandler> list = new();

        if (collector == null)
        {
            return list;
        }

        foreach (IFileNode column in collector.GetItems())
        {
            // A negative count falls back to order 100. For example, -1 becomes 100 and 3 stays 3.
            // Every column gets the same fixed 99 as its second argument.
            int num = collector.CountItems(column.GetUser());
            int order = num >= 0 ? num : 100;

            FolderPropertyMapping folderProperty = new FolderPropertyMapping(column, 99, order);
            list.Add(folderProperty);
        }

        // A dropdown property is added only when the collector reports changes and is a
        // ReportDataSource.
        if (collector.HasChanges() && collector is ReportDataSource reportDataSource)
        {
            BoxStatusPropertyHandler dropdownProperty = CreateDropdownProperty(reportDataSource);

            if (dropdownProperty != null)
            {
                list.Add(dropdownProperty);
            }
        }

        return list;
    }

    private static BoxStatusPropertyHandler? CreateDropdownProperty(ReportDataSource reportDataSource)
    {
        // Takes the secondary dropdown of the first enabled marker. The result is null when no
        // marker is enabled, when that marker has no dropdown, or when its entries are empty.
        var dropdownBoxProperty = reportDataSource.Markers.FirstOrDefault(z => z.GetIsEnabled())?.GetSecondaryDropdown();
        if (dropdownBoxProperty != null && !EnumHelpers.IsNullOrEmpty(dropdownBoxProperty.Entries))
        {
            return new BoxStatusPropertyHandler(dropdownBoxProperty.Entries);
        }
        return null;
    }

    private static List<PluginPropertyHandler> CreateMetadataProperties(ServiceAccessor accessor)
    {
        // A null accessor yields no properties. Otherwise each name the accessor returns becomes
        // one PropertyDefinitionPlugin.
        if (accessor == null)
        {
            return new List<PluginPropertyHandler>();
        }

        List<string> metadataPropertyNames = accessor.nye();
        return metadataPropertyNames.Select(s => new PropertyDefinitionPlugin(s)).ToList<PluginPropertyHandler>();
    }

    public void SetGroupsAndElements(List<LayoutRecord> groups, List<ProductDetails> elements)
    {
        SetGroups(groups);
        SetElements(elements);
    }

    internal void BuildViewData(ICalbedexApi api, long projectId, long siteId, ExportReport2 report)
    {
        // Both lists are replaced before the loop, so calling this method again does not add to
        // the results of an earlier call.
        SetGroups(new List<LayoutRecord>());
        SetElements(new List<ProductDetails>());

        foreach (CadModel2 model in report.GetCategories())
        {
            // Passes the syncStrategy field as the converter, so InitializeSyncStrategy must have
            // run before this.
            List<WorkItemRecord> workItems = LoadWorkItems(api, syncStrategy, projectId, model);
            List<LayoutRecord> layoutRecords = ToLayoutRecords(workItems);
            GetGroups().AddRange(layoutRecords);

            List<ProductDetails> productDetails = ToProductDetails(workItems);
            GetElements().AddRange(productDetails);
        }

        uploadResult = api.GetSiteRestrictions(siteId, 0L);
    }

    public void InitializeSyncStrategy(EntityId entityId)
    {
        // The feature flag picks either the project-repository strategy or the RPC upload handler.
        // Both read Session, so Configure must come first.
        syncStrategy = FeatureFlags.UsesBuildingSelection()
            ? new OnlineSyncStrategy(FeatureFlags.GetClient().GetProjectRepository(), entityId, Session.BytesReceived)
            : new FmUploadHandler(FeatureFlags.GetClient().GetRpcClient(), Session.BytesTotal, Session.BytesReceived);
    }

    private List<WorkItemRecord> LoadWorkItems(ICalbedexApi api, IModelConverter converter, long projectId, CadModel2 model)
    {
        // Cast throws InvalidCastException if any returned building model is not a WorkItemRecord.
        var workItems = api.GetBuildingModels(projectId, model.Guid).Cast<WorkItemRecord>().ToList();

        // Returns the same list or throws. The false argument marks this as the first pass.
        workItems = EnsureExternalIds(converter, workItems, false);
        return workItems;
    }

    private List<LayoutRecord> ToLayoutRecords(List<WorkItemRecord> workItems)
    {
        // Items without drawing info become layout groups. Items with one become product details in
        // ToProductDetails, so each item lands in exactly one list.
        var results = workItems.Where(f => f.GetDrawingInfo() == null)
            .ToList();
        return EnumHelpers.IsNullOrEmpty(results) ? new List<LayoutRecord>() : results.Select(LayoutRecord.FromSource).ToList();
    }

    private List<ProductDetails> ToProductDetails(List<WorkItemRecord> workItems)
    {
        var results = workItems.Where(f => f.GetDrawingInfo() != null)
            .ToList();

        return EnumHelpers.IsNullOrEmpty(results) ? new List<ProductDetails>() : results.Select(ProductDetails.FromSource).ToList();
    }

    /// <summary>
    /// Checks that the external ids of the given work items can be mapped.
    /// Returns the given list unchanged; retries the mapping once before throwing.
    /// </summary>
    private List<WorkItemRecord> EnsureExternalIds(IModelConverter converter, List<WorkItemRecord> workItems, bool retried)
    {
        // Only items whose uncommitted model info is non-null and whose GetModelId() is non-zero count as having
        // an external id; a zero value is treated as "no id". This query is lazy and is enumerated
        // again by Any() and by the Select below.
        var itemsWithExternalIds = workItems.Where(u => u.GetUncommittedModelInfo() != null && u.GetUncommittedModelInfo().GetModelId() != 0L);

        if (!itemsWithExternalIds.Any())
        {
            return workItems;
        }

        List<long> externalIds = itemsWithExternalIds.Select(u => u.GetUncommittedModelInfo().GetModelId())
            .ToList();

        if (externalIds.Count == 0)
        {
            return workItems;
        }

        // On the second pass the method throws without calling LookupItems, so each call to
        // LoadWorkItems makes at most one lookup.
        if (retried)
        {
            throw new ConflictException2(ResourceStringLoader.LookupString(1372584439), externalIds);
        }

        LookupStatus mappedExternalIdsResult = converter.LookupItems(externalIds);

        switch (mappedExternalIdsResult)
        {
            // Found accepts the list unchanged.
            case LookupStatus.Found:
                return workItems;
            case LookupStatus.Retry:
                bool retry = true;
                // If the ids are still present on this second pass, it throws at the retried check
                // with that message, not with the one below.
                return EnsureExternalIds(converter, workItems, retry);
            default:
                // Any other status throws with the unmapped ids.
                throw new ConflictException2(ResourceStringLoader.LookupString(1372584409), externalIds);
        }
    }

    internal void LoadFiles(ExportReport2 report, TransferState state, IItemCollector collector)
    {
        Logger.LogDebug(ResourceStringLoader.LookupString(1372584358), null);
        // The mapping service gets the current Selection, so RefreshPropertyCache has to create it
        // first. The elements and groups come from BuildViewData.
        FileMappingService mappingService = new FileMappingService(state, Selection);
        AllFiles = mappingService.CollectFiles(report.GetItems(), report.GetCategories(), collector, GetElements(), GetGroups());
        Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372584324), AllFiles.Count), null);
    }

    public void DisableRoomPreview()
    {
        // Only the first model file in AllFiles is checked. Its RoomExport preview is switched off
        // only when the site restrictions report surroundings.
        if (uploadResult.GetSurroundings())
        {
            var roomExportSelection = AllFiles.Find(e => e.IsModel())?.PreviewSelections.Find(e => e.Id == ExportKind.RoomExport);
            if (roomExportSelection != null)
            {
                roomExportSelection.IsEnabled = false;
            }
        }
    }

    internal void ApplyCustomProperties(UploadControllerBase controller, List<PluginPropertyHandler> properties)
    {
        properties.ForEach(e =>
        {
            // Hidden handlers skip the refresh and update steps but still get column visibility
            // and dependency wiring below.
            var files = e.FilterFiles(AllFiles);

            if (!e.IsHidden())
            {
                Logger.LogDebug(ResourceStringLoader.LookupString(1372554878) + e.GetHandlerName() + ResourceStringLoader.LookupString(1372554856), null);
                e.RefreshProperties(controller, files);

                Logger.LogDebug(ResourceStringLoader.LookupString(1372554847) + e.GetHandlerName() + ResourceStringLoader.LookupString(1372554807), null);

                e.UpdateFiles(controller, files);
            }

            // A column whose master id equals the handler's definition id has its visibility
            // follow the handler's IsAvailable result.
            var customColumn = GetUploadLayout().CustomColumns.Find(cc => (long)cc.PropertyDefinitionMasterId == (long)e.GetDefinitionId());

            if (customColumn != null)
            {
                customColumn.IsVisible = e.IsAvailable(controller);
            }

            // For each id this handler lists, the property in the same list with that definition
            // id records a dependency on this handler. Ids with no match are ignored.
            foreach (Calbedex.Plugins.Core.Upload.Dialog.Properties.CustomPropertyId commonPropertyId in e.GetCustomPropertyIds())
            {
                var commonProperty = properties.Find(f => (long)f.GetDefinitionId() == (int)commonPropertyId);
                commonProperty?.AddDependency(e.GetDefinitionId());
            }
        });
    }

    internal void ApplyPropertyEditability(UploadControllerBase controller, List<PluginWeb_File> files)
    {
        if (EnumHelpers.IsNullOrEmpty(files))
        {
            return;
        }

        // Collects the definition ids used by any of the given files. Properties that no file uses
        // are then skipped.
        HashSet<EntityId> usedPropertyIds = new(files.SelectMany(f => f.Properties).Select(p => p.PropertyDefinitionMasterID));

        // Reads the custom properties from the controller's session rather than from this
        // instance, and leaves out UploadPropertyPlugin handlers.
        controller.GetSession2().FindAllCustomProperties(e => usedPropertyIds.Contains(e.GetDefinitionId()) && e is not UploadPropertyPlugin).ForEach(fileLevelProp =>
        {
            var propertyFiles = fileLevelProp.FilterFiles(files);
            fileLevelProp.UpdateFiles(controller, propertyFiles);

            if (fileLevelProp is FolderPropertyMapping)
            {
                foreach (var file in propertyFiles)
                {
                    var fileProp = file.GetPropertyIfExists(fileLevelProp.GetDefinitionId());
                    if (fileProp != null)
                    {
                        // Editability and its reason are stored per file, so the same folder
                        // property can be editable on one file and locked on another.
                        fileProp.IsEditable = fileLevelProp.CheckEditable(controller, file, out string reason);
                        fileProp.EditableReason = reason;
                    }
                }
            }

            // A ListProperty is applied when the folders flag is on. Any other property is applied
            // only when it has dependencies, such as those added in ApplyCustomProperties.
            if (fileLevelProp is ListProperty ? FeatureFlags.HasFolders() : fileLevelProp.HasDependencies())
            {
                fileLevelProp.ApplyToFiles(controller, propertyFiles);
            }
        });
    }

    public bool RefreshPropertyCache()
    {
        // Create property dictionary
        SetPropertyLookup(GetElements().GroupBy(propertyName => propertyName.GetRevision()).ToDictionary(group => group.Key, group => group.First().GetPath()));

        List<FileRecord> allRecords = new List<FileRecord>();
        allRecords.AddRange(GetElements());
        allRecords.AddRange(GetGroups());

        // OrderByDescending is stable, so on a tie in modification time the record earlier in the
        // list wins, and elements come before groups.
        var latestRecord =
            allRecords.OrderByDescending(x => x.GetModifiedAt()).FirstOrDefault();

        // The selection is created before the empty check, so it exists even when there are no
        // records. In that case it is created from a null value.
        Selection = CreateSelection(latestRecord?.GetMimeType());

        if (!allRecords.Any())
        {
            return true;
        }

        if (latestRecord == null)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372584291), null);
            DialogServiceProxy.ShowDefaultMessage();
            return false;
        }

        var latestRecordDate = latestRecord.GetModifiedAt();
        // The window is inclusive on both ends. If the newest record is at 12:00:40, a record at
        // 12:00:10 is included and one at 12:00:09 is not.
        ItemNames =
            allRecords
                .Where(e => latestRecordDate - new TimeSpan(0, 0, 30) <= e.GetModifiedAt() &&
                            e.GetModifiedAt() <= latestRecordDate + new TimeSpan(0, 0, 30))
                .Select(p => p.GetAuthor())
                .ToList();

        return true;
    }

    public bool ApplyTupleEntries(IProjectRepository repository, long id, IEnumerable<(string, string, bool)> properties,
        IEnumerable<(long, string, bool)> values)
    {
        // Each property gets one entry per value whose second item matches the property's first
        // item. Every property with no matching value gets one entry with no limit.
        var new1 = from property in properties
            join value in values on property.Item1 equals value.Item2
            select CreateExportOptions(property, value.Item1);

        // For example, properties ("a","A",true) and ("b","B",false) with values (5,"a",x) and
        // (7,"a",y) give two entries for "a" with limits 5 and 7, and one entry for "b" with no
        // limit.
        var new2 = properties.Where(property => !values.Any(value => value.Item2 == property.Item1)).Select(property => CreateExportOptions(property, null));

        List<ExportOptions3> fieldValues = new1.Concat(new2).ToList();

        // A null filter state returns false and leaves the folder tree unchanged.
        FilterState filterState = repository.ApplyExportOptions(id, fieldValues);

        if (filterState == null)
        {
            return false;
        }

        SetFolderTree(filterState);

        return true;
    }

    private static ExportOptions3 CreateExportOptions((string, string, bool) property, long? limit)
    {
        // The tuple's first item becomes the note, the second the label and the third the enabled
        // flag.
        ExportOptions3 options = new ExportOptions3();
        options.SetLabel(property.Item2);
        options.SetLimit(limit);
        options.SetNote(property.Item1);
        options.SetIsEnabled(property.Item3);
        return options;
    }
}
