/*
 * Holds the state of one upload session and fills it in stages. LoadSelection or LoadFromDrawings
 * turns a selection or a drawing report into upload entries and project items. RefreshFromServer
 * derives a lookup, the manifest Service and ExcludedNames from them, and ApplyUploadData fetches
 * per-file upload data from a client and merges it into one object. ReloadFiles then builds
 * FileCache, which the find methods, DisablePreviewSelection and ApplyItems read, and
 * BuildCandidates gathers the handlers that ApplyItems applies to the cached files. Several
 * members use state set by earlier calls without checking it: Service, Plan, the upload layout and
 * the candidate list.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using MessageBoxCommands = TalbeZa.Core.SharedCommands.MessageBoxCommands;
#endregion

internal sealed class UploadController
{
    public bool ShowWarnings;
    /// <summary>
    /// Only SetEntriesAndItems sets this to true; LoadSelection and LoadFromDrawings replace
    /// entries and items without touching it.
    /// </summary>
    public bool ItemsLoaded;
    /// <summary>
    /// Assigned by LoadSelection and LoadFromDrawings; DisablePreviewSelection reads it without a
    /// null check, so one of them must run first.
    /// </summary>
    public DisplayOptions Plan;
    /// <summary>
    /// Starts empty and is replaced whole by ReloadFiles; every lookup in this class searches it in
    /// list order and returns the first match.
    /// </summary>
    public List<PluginWeb_File> FileCache = new List<PluginWeb_File>();
    /// <summary>
    /// Replaced by RefreshFromServer with the prefixes of all entries created within 30 seconds of
    /// the newest one.
    /// </summary>
    public List<string> ExcludedNames = new List<string>();

    private List<ComponentModel2> _groups;
    public List<ComponentModel2> Groups
    {
        get
        {
            return _groups;
        }
        private set
        {
            _groups = value;
        }
    }

    private ContentNode _source;
    public ContentNode Source
    {
        get
        {
            return _source;
        }
        private set
        {
            _source = value;
        }
    }

    private string _label;
    public string GetLabel()
    {
        return _label;
    }
    public void SetLabel(string value)
    {
        _label = value;
    }

    /// <summary>
    /// Set only together with the folder path by LoadFiles, which also raises FilesLoaded.
    /// </summary>
    private List<PluginWeb_File> _files;
    public List<PluginWeb_File> Files
    {
        get
        {
            return _files;
        }
        private set
        {
            _files = value;
        }
    }

    private string _folderPath;
    public string GetFolderPath()
    {
        return _folderPath;
    }
    private void SetFolderPath(string value)
    {
        _folderPath = value;
    }

    private bool _filesLoaded;
    public bool FilesLoaded
    {
        get
        {
            return _filesLoaded;
        }
        private set
        {
            _filesLoaded = value;
        }
    }

    private PluginWeb_UploadLayout _uploadLayout;
    internal PluginWeb_UploadLayout GetUploadLayout()
    {
        return _uploadLayout;
    }
    private void SetUploadLayout(PluginWeb_UploadLayout value)
    {
        _uploadLayout = value;
    }

    private List<PluginWeb_Folder> _folders;
    public List<PluginWeb_Folder> GetFolders()
    {
        return _folders;
    }
    public void SetFolders(List<PluginWeb_Folder> value)
    {
        _folders = value;
    }

    private CAD_BoxUploadData _uploadData;
    public CAD_BoxUploadData GetUploadData()
    {
        return _uploadData;
    }
    public void SetUploadData(CAD_BoxUploadData value)
    {
        _uploadData = value;
    }

    /// <summary>
    /// Starts as an empty list; LoadSelection, LoadFromDrawings and SetEntriesAndItems replace it.
    /// </summary>
    private List<FileUploadModel> _entries = new List<FileUploadModel>();
    public List<FileUploadModel> GetEntries()
    {
        return _entries;
    }
    public void SetEntries(List<FileUploadModel> value)
    {
        _entries = value;
    }

    private List<ProjectFileItem> _items = new List<ProjectFileItem>();
    public List<ProjectFileItem> GetItems()
    {
        return _items;
    }
    public void SetItems(List<ProjectFileItem> value)
    {
        _items = value;
    }

    /// <summary>
    /// Null until RefreshFromServer builds it from the current items.
    /// </summary>
    private Dictionary<string, string> _lookup;
    public Dictionary<string, string> GetLookup()
    {
        return _lookup;
    }
    private void SetLookup(Dictionary<string, string> value)
    {
        _lookup = value;
    }

    /// <summary>
    /// Null until RefreshFromServer assigns it; ApplyDisciplineSelection, SelectLayout and
    /// ReloadFiles use it without a null check, so RefreshFromServer must run before them.
    /// </summary>
    private UploadManifest _service;
    public UploadManifest Service
    {
        get
        {
            return _service;
        }
        private set
        {
            _service = value;
        }
    }

    /// <summary>
    /// Filled by LoadSelection from the report drawings; ApplyUploadData passes this same list to
    /// every client call.
    /// </summary>
    private List<KeyValueStringString> _keyValues = new List<KeyValueStringString>();
    public List<KeyValueStringString> GetKeyValues()
    {
        return _keyValues;
    }
    private void SetKeyValues(List<KeyValueStringString> value)
    {
        _keyValues = value;
    }

    /// <summary>
    /// Null until BuildCandidates runs. GetCandidates substitutes an empty list, but
    /// FilterCandidates and FindCandidate call into it directly, so they need BuildCandidates
    /// first.
    /// </summary>
    private List<FileUploadHandler> _candidates;

    public void Initialize(ContentNode source, string label, bool showWarnings)
    {
        Source = source;
        SetLabel(label);
        ShowWarnings = showWarnings;
    }

    /// <summary>
    /// Returns the same cached file as FindFileByGuid, typed as the interface; null when no file
    /// matches.
    /// </summary>
    public ICadFileInfo FindFile(string nativeGuid)
    {
        return FindFileByGuid(nativeGuid);
    }

    internal PluginWeb_File FindFileByGuid(string nativeGuid)
    {
        // String == is an ordinal, case-sensitive comparison, and only the first file with that
        // guid is returned.
        return FileCache.Find(f => f.NativeFileGuid == nativeGuid);
    }

    public PluginWeb_File FindFirstFile(Predicate<PluginWeb_File> match)
    {
        return FileCache.Find(match);
    }

    public List<PluginWeb_File> FindAllFiles(Predicate<PluginWeb_File> match)
    {
        return FileCache.FindAll(match);
    }

    /// <summary>
    /// Stores the list reference as given and marks files as loaded; nothing here checks for null.
    /// </summary>
    public void LoadFiles(List<PluginWeb_File> files, string folderPath)
    {
        Files = files;
        SetFolderPath(folderPath);
        FilesLoaded = true;
    }

    internal void ApplyUploadLayout(PluginWeb_UploadLayout layout)
    {
        SetUploadLayout(layout);
    }

    public void ApplyDisciplineSelection(PluginWeb_DisciplineSelection selection)
    {
        // Needs Service to be set; RefreshFromServer assigns it.
        Service.SetSecondaryDiscipline(selection);
    }

    public void SelectLayout(string modelName)
    {
        Service.SetModelName(modelName);
    }

    /// <summary>
    /// Any exception from LoadFromXml is logged and swallowed, so callers get a service in whatever
    /// state the failed load left it. RefreshFromServer can pass null here when there are no
    /// entries.
    /// </summary>
    public UploadManifest CreateService(string xml)
    {
        UploadManifest service = CreateServiceInstance();
        try
        {
            service.LoadFromXml(xml);
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringResolver.Resolve(539564968), ex);
        }
        return service;
    }

    protected UploadManifest CreateServiceInstance()
    {
        return new UploadManifest();
    }

    public List<FileUploadHandler> FilterCandidates(Predicate<FileUploadHandler> match)
    {
        return _candidates.FindAll(match);
    }

    public FileUploadHandler FindCandidate(Predicate<FileUploadHandler> match)
    {
        return _candidates.Find(match);
    }

    /// <summary>
    /// The empty list returned before BuildCandidates is a new instance and is not stored, so
    /// adding to it does not change the candidates.
    /// </summary>
    public List<FileUploadHandler> GetCandidates()
    {
        return _candidates ?? new List<FileUploadHandler>();
    }

    /// <summary>
    /// Order is holder items, then property handlers, then text handlers. FindCandidate returns the
    /// first match, so a holder item wins over a property handler that matches the same predicate,
    /// and ApplyItems processes handlers in this order.
    /// </summary>
    public List<FileUploadHandler> BuildCandidates(ItemListHolder holder, CAD_BoxUploadData uploadData, RemoteQueryService queryService)
    {
        List<FileUploadHandler> items = holder.ReadItems();
        List<FileUploadHandler> propertyHandlers = CreatePropertyHandlers(uploadData);
        List<FileUploadHandler> textHandlers = CreateTextHandlers(queryService);
        _candidates = items.Concat(propertyHandlers).Concat(textHandlers).ToList();
        return _candidates;
    }

    /// <summary>
    /// One handler per property, then at most one status handler. Null upload data yields an empty
    /// list rather than an error.
    /// </summary>
    private static List<FileUploadHandler> CreatePropertyHandlers(CAD_BoxUploadData uploadData)
    {
        List<FileUploadHandler> handlers = new List<FileUploadHandler>();
        if (uploadData == null)
        {
            return handlers;
        }
        foreach (CAD_BoxProperty property in uploadData.Properties)
        {
            // Both ids are cast to long, so they are compared by numeric value. Example: a
            // property with master id 7 and a column with id 7 and width 250 gets width 250; a
            // property with no matching column gets the default 100.
            BoxCADColumn column = uploadData.Columns.Find(c => (long)c.PropertyDefinitionMasterID == (long)property.PropertyDefinitionMasterID);
            int width = column != null ? column.ColumnWidth : 100;
            handlers.Add(new CadBoxPropertyHandler(property, 99, width));
        }
        // Only the first existing file that requires a status code supplies the dropdown. If that
        // file has no dropdown, the fact is logged and no status handler is added.
        if (uploadData.ExistingFiles.Exists(f => f.StatusCodeRequired))
        {
            CAD_BoxFile file = uploadData.ExistingFiles.Find(f => f.StatusCodeRequired);
            ArgumentGuard.RequireNotNull(file, StringResolver.Resolve(539564928), StringResolver.Resolve(539565031));
            CAD_Dropdown dropdown = file.StatusDropdown;
            if (dropdown != null)
            {
                handlers.Add(new StatusDropdownItem(dropdown.Entries));
            }
            else
            {
                FileLogger.Info(StringResolver.Resolve(539564819), null);
            }
        }
        return handlers;
    }

    /// <summary>
    /// A null query service gives no text handlers. Otherwise each returned name becomes one text
    /// handler, kept in the order returned.
    /// </summary>
    private static List<FileUploadHandler> CreateTextHandlers(RemoteQueryService queryService)
    {
        if (queryService == null)
        {
            return new List<FileUploadHandler>();
        }
        List<string> names = queryService.cyt();
        return names.Select(name => new TextPropertyPlugin(name)).ToList<FileUploadHandler>();
    }

    public void SetEntriesAndItems(List<FileUploadModel> entries, List<ProjectFileItem> items)
    {
        SetEntries(entries);
        SetItems(items);
        ItemsLoaded = true;
    }

    /// <summary>
    /// The titles list is reset first, so even a null selection leaves the caller with an empty
    /// list. Documents are gathered only when the selected project has a layout: the settings
    /// layouts, then the files, then the folders, sorted ascending by creation time. The last one
    /// is taken as latest. Titles are collected from every document sharing that exact timestamp
    /// that is inactive, has no author, has an author still non-empty after TrimTrailingMarkup, or
    /// has an author containing the resolved marker text.
    /// </summary>
    private static DocumentInfo FindLatestRevision(UploadSelection selection, List<ViewExportSettings> settings, ref List<string> titles)
    {
        titles = new List<string>();
        if (selection == null)
        {
            return null;
        }
        DocumentInfo latest = null;
        List<DocumentInfo> documents = new List<DocumentInfo>();
        List<string> result = new List<string>();
        if (selection.GetProject()?.GetLayout() != null)
        {
            documents = documents
                .Concat(settings.Select(s => s.GetLayout()))
                .Concat(selection.GetFiles())
                .Concat(selection.GetFolders())
                .ToList();
            documents = documents.OrderBy(d => d.GetCreatedAt()).ToList();
            latest = documents[documents.Count - 1];
            foreach (DocumentInfo document in documents.FindAll(d => d.GetCreatedAt().Equals(latest.GetCreatedAt())))
            {
                if (!document.GetIsActive() || document.GetAuthor() == null || !string.IsNullOrEmpty(UploadManifest.TrimTrailingMarkup(document.GetAuthor())) || document.GetAuthor().Contains(StringResolver.Resolve(539564714)))
                {
                    result.Add(document.GetTitle());
                }
            }
        }
        titles = result;
        return latest;
    }

    internal void LoadSelection(IProjectService projectService, ContentNode source, ValidationReport report)
    {
        // The project entry replaces the entries only when the selection has a project; otherwise
        // the entries keep their previous contents.
        UploadSelection selection = projectService.GetUploadQuota(source.tis, source.tit);
        if (selection.GetProject() != null)
        {
            SetEntries(new List<FileUploadModel>() { FileUploadModel.Create(selection.GetProject()) });
        }
        // Files come before folders in the list passed to CreateFromItems.
        List<DocumentInfo> documents = selection.GetFiles().Concat(selection.GetFolders()).ToList();
        SetItems(ProjectFileItem.CreateFromItems(selection.GetProject(), documents));
        Plan = projectService.GetBuildingModel(source.tis, source.tit);
        // The report drawings are hashed with source.tiu as salt to build the key values used
        // later by ApplyUploadData.
        SetKeyValues(BuildKeyValues(report.Elements(), selection, source.tiu));
    }

    /// <summary>
    /// Both lists are cleared first and then grow component by component. An exception from
    /// FindModels stops the loop and leaves the lists holding only the earlier components' results.
    /// </summary>
    internal void LoadFromDrawings(IProjectService projectService, IExportService exportService, int projectId, int planId, ValidationReport report)
    {
        SetEntries(new List<FileUploadModel>());
        SetItems(new List<ProjectFileItem>());
        foreach (CadFile file in report.Components())
        {
            List<PluginWebBuildingModel> models = FindModels(projectService, exportService, projectId, file);
            GetEntries().AddRange(CreateEntries(models));
            GetItems().AddRange(CreateItems(models));
        }
        // Unlike LoadSelection, the plan comes from the given planId, with 0 as the second
        // argument.
        Plan = projectService.GetBuildingModel(planId, 0);
    }

    private List<PluginWebBuildingModel> FindModels(IProjectService projectService, IExportService exportService, int projectId, CadFile file)
    {
        // Cast throws InvalidCastException if the service returns any object that is not a
        // PluginWebBuildingModel.
        List<PluginWebBuildingModel> models = projectService.FindClashTests(projectId, file.Guid).Cast<PluginWebBuildingModel>().ToList();
        models = FilterRevisions(exportService, models, false);
        return models;
    }

    private List<FileUploadModel> CreateEntries(List<PluginWebBuildingModel> models)
    {
        // Models without drawing info become upload entries, while those with drawing info become project
        // items. The two groups never overlap.
        List<PluginWebBuildingModel> unlinked = models.Where(m => m.GetDrawingInfo() == null).ToList();
        if (EnumHelper.IsEmpty(unlinked))
        {
            return new List<FileUploadModel>();
        }
        return unlinked.Select(m => FileUploadModel.Create(m)).ToList();
    }

    private List<ProjectFileItem> CreateItems(List<PluginWebBuildingModel> models)
    {
        List<PluginWebBuildingModel> linked = models.Where(m => m.GetDrawingInfo() != null).ToList();
        if (EnumHelper.IsEmpty(linked))
        {
            return new List<ProjectFileItem>();
        }
        return linked.Select(m => ProjectFileItem.CreateFromFile(m)).ToList();
    }

    private List<PluginWebBuildingModel> FilterRevisions(IExportService exportService, List<PluginWebBuildingModel> models, bool retried)
    {
        // Only models whose uncommitted model info carries a nonzero model id take part in the check. A model
        // with null uncommitted model info, or with zero, passes through untouched.
        List<int> revisionIds = models
            .Where(m => m.GetUncommittedModelInfo() != null && m.GetUncommittedModelInfo().GetModelId() != 0)
            .Select(m => m.GetUncommittedModelInfo().GetModelId())
            .ToList();
        // With no ids to check, Rollback is never called and the models come back unchanged.
        if (revisionIds.Count == 0)
        {
            return models;
        }
        // On the retried pass the ids are recomputed from the same models. If any remain, it
        // throws here without calling Rollback again, so Rollback runs at most once per component.
        if (retried)
        {
            throw new IdListFormatter(StringResolver.Resolve(539564694), revisionIds);
        }
        // Proceed keeps every model. Retry runs one more check. Cancel and any other result throw
        // with the id list attached.
        switch (exportService.Rollback(revisionIds))
        {
            case IndexResult.Proceed:
                return models;
            case IndexResult.Retry:
                return FilterRevisions(exportService, models, true);
            case IndexResult.Cancel:
            default:
                throw new IdListFormatter(StringResolver.Resolve(539564784), revisionIds);
        }
    }

    /// <summary>
    /// Null upload data is treated as having no existing files. The builder gets Service, so
    /// RefreshFromServer must have run. FileCache is replaced, not appended to, and its new count
    /// is logged.
    /// </summary>
    internal void ReloadFiles(ValidationReport report, ContentNode source, CAD_BoxUploadData uploadData)
    {
        FileLogger.Info(StringResolver.Resolve(539564741), null);
        BoxFileListBuilder builder = new BoxFileListBuilder(source, Service);
        List<CAD_BoxFile> existingFiles = uploadData?.ExistingFiles ?? new List<CAD_BoxFile>();
        FileCache = builder.BuildFileList(report.Elements(), report.Components(), existingFiles, GetItems(), GetEntries());
        FileLogger.Info(string.Format(StringResolver.Resolve(539564579), FileCache.Count), null);
    }

    public void DisablePreviewSelection()
    {
        // Room export is switched off for the model file only while the plan has surroundings. Nothing
        // happens if there is no model file or no room export choice.
        if (Plan.GetSurroundings())
        {
            // If several cached files are model files, only the first is affected.
            PluginWeb_File modelFile = FileCache.Find(f => f.IsModel());
            PluginWeb_PreviewSelection selection = modelFile?.PreviewSelections.Find(p => p.Id == ExportKind.RoomExport);
            if (selection != null)
            {
                selection.IsEnabled = false;
            }
        }
    }

    public void SetGroups(List<ComponentModel2> groups)
    {
        Groups = groups;
    }

    /// <summary>
    /// Handlers run in list order. A hidden handler skips both apply steps but still updates its
    /// column visibility and passes its definition on. Each apply step is preceded by a log line
    /// naming the handler.
    /// </summary>
    internal void ApplyItems(UploadCoordinator coordinator, List<FileUploadHandler> handlers)
    {
        handlers.ForEach(handler =>
        {
            List<PluginWeb_File> files = handler.FilterHandledFiles(FileCache);
            if (!handler.IsHidden())
            {
                FileLogger.Info(string.Concat(StringResolver.Resolve(539559031), handler.GetDisplayName(), StringResolver.Resolve(539559017)), null);
                handler.ApplyToAll(coordinator, files);
                FileLogger.Info(string.Concat(StringResolver.Resolve(539559000), handler.GetDisplayName(), StringResolver.Resolve(539558976)), null);
                handler.ApplyToFiles(coordinator, files);
            }
            // The upload layout must already be set through ApplyUploadLayout; a handler whose
            // definition matches no custom column leaves visibility alone.
            PluginWeb_CustomColumn column = GetUploadLayout().CustomColumns.Find(c => (long)c.PropertyDefinitionMasterId == (long)handler.PropertyDefinition());
            if (column != null)
            {
                column.IsVisible = handler.IsEnabled(coordinator);
            }
            // Each custom property id is passed to the handler whose definition equals it. If that
            // handler comes earlier in the list, it gets the definition after it has already been
            // applied.
            foreach (CustomPropertyId propertyId in handler.GetCustomPropertyIds())
            {
                handlers.Find(h => (long)h.PropertyDefinition() == (int)propertyId)?.AddDefinition(handler.PropertyDefinition());
            }
        });
    }

    /// <summary>
    /// Keys are drawing guids hashed with the salt. When two drawings give the same key, only the
    /// first drawing's name is kept; for example, two drawings with equal guids produce one pair
    /// holding the first name.
    /// </summary>
    public static List<KeyValueStringString> BuildKeyValues(List<DrawingFile> drawings, UploadSelection selection, string salt)
    {
        List<KeyValueStringString> keyValues = new List<KeyValueStringString>();
        foreach (DrawingFile drawing in drawings)
        {
            string key = HashHelper.HashIfNeeded(drawing.Guid, salt, null);
            if (keyValues.Exists(k => k.Key == key))
            {
                continue;
            }
            keyValues.Add(new KeyValueStringString() { Key = key, Value = drawing.Name });
        }
        return keyValues;
    }

    public bool RefreshFromServer()
    {
        // Items sharing a prefix (admin projects) or comments (otherwise) keep the title of the
        // first one.
        if (SessionManager.IsAdminProject())
        {
            // Admin projects group items by prefix, others by comments; each key maps to the title
            // of the first item in that group, in item order.
            SetLookup(GetItems().GroupBy(i => i.GetPrefix()).ToDictionary(g => g.Key, g => g.First().Title));
        }
        else
        {
            SetLookup(GetItems().GroupBy(i => i.GetComments()).ToDictionary(g => g.Key, g => g.First().Title));
        }
        List<ReportEntryBase> entries = new List<ReportEntryBase>();
        entries.AddRange(GetItems());
        entries.AddRange(GetEntries());
        // Items come before entries and OrderByDescending is stable, so on equal creation times
        // the first such item is taken as latest. Its subtitle is the XML for the new Service.
        ReportEntryBase latest = entries.OrderByDescending(e => e.GetCreatedAt()).FirstOrDefault();
        // Service is replaced even when there are no entries, in which case null XML is passed to
        // CreateService.
        Service = CreateService(latest?.GetSubtitle());
        // With no items and no entries the refresh counts as successful and ExcludedNames is left
        // as it was.
        if (!CollectionHelpers.HasItems(entries))
        {
            return true;
        }
        if (latest == null)
        {
            // The failure is logged and a default message is shown; the caller gets false and
            // ExcludedNames is not updated.
            FileLogger.Error(StringResolver.Resolve(539564554), null);
            StoreGateway.ShowDefaultMessage();
            return false;
        }
        // The window is inclusive on both ends. Example: latest at 10:00:00 keeps entries from
        // 09:59:30 through 10:00:30, so one at 09:59:29 is left out, and the latest entry is
        // always included.
        DateTime rangeStart = latest.GetCreatedAt() - new TimeSpan(0, 0, 30);
        DateTime rangeEnd = latest.GetCreatedAt() + new TimeSpan(0, 0, 30);
        ExcludedNames = entries
            .Where(e => rangeStart <= e.GetCreatedAt() && e.GetCreatedAt() <= rangeEnd)
            .Select(e => e.GetPrefix())
            .ToList();
        return true;
    }

    /// <summary>
    /// Returns false with a user message on any caught failure, and false without a message when
    /// the client is null. Stored upload data changes only on success, so after a failure the
    /// earlier value stays. The restriction flag is read once, before the try, and decides both how
    /// data is fetched and how it is finished after the loop.
    /// </summary>
    public bool ApplyUploadData(XmlValueValidator client, ContentNode source, ValidationReport report)
    {
        CAD_BoxUploadData merged = null;
        bool restricted = SessionManager.IsRestricted();
        try
        {
            if (client == null)
            {
                FileLogger.Info(StringResolver.Resolve(539564625), null);
                return false;
            }
            ArgumentGuard.RequireNotEmpty(report.Components(), StringResolver.Resolve(539564422), StringResolver.Resolve(539564525));
            source.iqz(new Dictionary<string, EntityId?>());
            bool isAdmin = SessionManager.IsAdminProject();
            FileLogger.Info(StringResolver.Resolve(539564315), null);
            foreach (CadFile file in report.Components())
            {
                string baseName = FileUtilities.GetBaseName(file?.Name);
                CAD_BoxUploadData uploadData;
                // Restricted sessions fetch full upload data per component. Admin projects use a
                // new BoxCadClient2 and the others use the given client.
                if (restricted)
                {
                    if (isAdmin)
                    {
                        BoxCadClient2 boxClient = new BoxCadClient2();
                        uploadData = boxClient.UploadBox(client, new int[1], GetKeyValues(), baseName, source.tit, source.tir);
                    }
                    else
                    {
                        uploadData = client.GetUploadData(GetKeyValues(), baseName, source.tit, source.tir);
                    }
                }
                else
                {
                    // Unrestricted sessions build the upload data locally with empty columns and
                    // properties and fetch only the existing files, again through BoxCadClient2
                    // for admin projects.
                    FileLogger.Info(StringResolver.Resolve(539564412), null);
                    uploadData = new CAD_BoxUploadData();
                    uploadData.Columns = new List<BoxCADColumn>();
                    uploadData.Properties = new List<CAD_BoxProperty>();
                    if (isAdmin)
                    {
                        BoxCadClient2 boxClient = new BoxCadClient2();
                        uploadData.ExistingFiles = boxClient.GetBoxFiles(client, GetKeyValues(), baseName, source.tit, source.tir);
                    }
                    else
                    {
                        uploadData.ExistingFiles = client.GetFiles(GetKeyValues(), baseName, source.tit, source.tir);
                    }
                }
                // SingleOrDefault throws when a component has more than one model file; the
                // general catch below then reports the failure and returns false. Null upload data
                // gives no model file.
                CAD_BoxFile modelFile = uploadData?.ExistingFiles.SingleOrDefault(f => f.ModelFile);
                // Only a model file without an external id is recorded, keyed by the component
                // guid and mapped to its master id.
                if (modelFile != null && string.IsNullOrEmpty(modelFile.ExternalID))
                {
                    source.iqy().Add(file.Guid, modelFile.MasterID);
                }
                // The first component's data becomes the merged object itself, and later
                // components are merged into that same instance.
                if (merged == null)
                {
                    merged = uploadData;
                }
                else
                {
                    CadUploadDataMerger.MergeUploadData(merged, uploadData);
                }
            }
        }
        catch (XmlApiClientBase.CancelError ex)
        {
            FileLogger.Error(ErrorCatalog.gac.ToText(), ex);
            MessageBoxCommands.MessageBoxButtonDefinition okButton = new MessageBoxCommands.MessageBoxButtonDefinition()
            {
                ButtonKind = MessageBoxCommands.MessageBoxButtons2.Primary,
                ButtonLabel = Localizer.Translate(StringResolver.Resolve(539597087)),
                ClickAction = () => { }
            };
            StoreGateway.ShowMessage(ErrorCatalog.fzp.Render(), ErrorCatalog.gac.ToText(), MessageBoxCommands.MessageBoxButtons.Error, () => { }, new MessageBoxCommands.MessageBoxButtonDefinition[] { okButton });
            return false;
        }
        catch (XmlApiClientBase.NetworkFault ex)
        {
            FileLogger.Error(ErrorCatalog.gae.ToText(), ex);
            MessageBoxCommands.MessageBoxButtonDefinition okButton = new MessageBoxCommands.MessageBoxButtonDefinition()
            {
                ButtonKind = MessageBoxCommands.MessageBoxButtons2.Primary,
                ButtonLabel = Localizer.Translate(StringResolver.Resolve(539597087)),
                ClickAction = () => { }
            };
            StoreGateway.ShowMessage(ErrorCatalog.fzp.Render(), ErrorCatalog.gae.ToText(), MessageBoxCommands.MessageBoxButtons.Error, () => { }, new MessageBoxCommands.MessageBoxButtonDefinition[] { okButton });
            return false;
        }
        catch (XmlApiClientBase.ValidationException2 ex)
        {
            FileLogger.Error(ErrorCatalog.gad.ToText(), ex);
            MessageBoxCommands.MessageBoxButtonDefinition okButton = new MessageBoxCommands.MessageBoxButtonDefinition()
            {
                ButtonKind = MessageBoxCommands.MessageBoxButtons2.Primary,
                ButtonLabel = Localizer.Translate(StringResolver.Resolve(539597087)),
                ClickAction = () => { }
            };
            StoreGateway.ShowMessage(ErrorCatalog.fzp.Render(), ErrorCatalog.gad.ToText(), MessageBoxCommands.MessageBoxButtons.Error, () => { }, new MessageBoxCommands.MessageBoxButtonDefinition[] { okButton });
            return false;
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringResolver.Resolve(539564369), ex);
            MessageBoxCommands.MessageBoxButtonDefinition okButton = new MessageBoxCommands.MessageBoxButtonDefinition()
            {
                ButtonKind = MessageBoxCommands.MessageBoxButtons2.Primary,
                ButtonLabel = Localizer.Translate(StringResolver.Resolve(539597087)),
                ClickAction = () => { }
            };
            StoreGateway.ShowMessage(ErrorCatalog.fzp.Render(), ErrorCatalog.fzq.ToText(), MessageBoxCommands.MessageBoxButtons.Error, () => { }, new MessageBoxCommands.MessageBoxButtonDefinition[] { okButton });
            return false;
        }
        FileLogger.Info(StringResolver.Resolve(539564181), null);
        // Unrestricted data is stored as merged.
        if (!restricted)
        {
            SetUploadData(merged);
            return true;
        }
        // Restricted data has its properties cleared and is validated before it is stored. These
        // calls are outside the try, so an exception here reaches the caller, and the earlier
        // upload data stays.
        CadUploadDataMerger.ClearProperties(merged);
        new BoxCadUploadValidator().Validate(merged);
        SetUploadData(merged);
        return true;
    }
}
