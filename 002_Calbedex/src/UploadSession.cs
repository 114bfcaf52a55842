/// <summary>
/// Holds the state of one upload run and the steps that fill it in. Initialize records the request
/// ids, folder path and refresh flag. LoadRequest or LoadAllDocuments then fill the documents,
/// sections and Progress from a repository. Refresh picks the newest revision, connects the
/// ExportConfig kept in Service, and collects the Identifiers of revisions saved near that time.
/// TryUpload gathers the box upload data for every CAD source and merges it into one object.
/// UploadFiles turns the context, sections and documents into AllFiles, which the file lookups,
/// DisableRoomPreview and ApplyColumns then read, so those see nothing useful until UploadFiles has
/// run.
/// </summary>
internal sealed class UploadSession
{
    public bool IsFullRefresh;
    /// <summary>
    /// Set to true only by SetLoadedData. LoadRequest and LoadAllDocuments fill the same lists
    /// without touching this flag.
    /// </summary>
    public bool IsLoaded;

    private System.Collections.Generic.List<SourceLevel> groups;
    private BuildingIds request;
    private string folderPath;
    /// <summary>
    /// Set together with the upload key by LoadFiles. This list is separate from AllFiles:
    /// FindFile, FindAllFiles and LookupFile search AllFiles, not this list.
    /// </summary>
    private System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> selectedFiles;
    private string uploadKey;
    private bool isFilesLoaded;

    /// <summary>
    /// Set through ApplyLayout. ProcessColumn reads its CustomColumns, so ApplyLayout has to run
    /// before ApplyColumns or GetLayout() returns null there.
    /// </summary>
    private Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_UploadLayout layout;
    private System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Folder> folders;
    private Calbedex.Plugins.Core.RPC.CAD_BoxUploadData boxUploadData;
    /// <summary>
    /// Rebuilt on every Refresh from the current sections. It is keyed by location or by secondary
    /// code, depending on whether the selection is locked at that moment.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> titleLookup;
    /// <summary>
    /// Documents and sections start as empty lists, so Refresh and UploadFiles work on empty lists
    /// rather than null before anything is loaded.
    /// </summary>
    private System.Collections.Generic.List<BimModelInfo> documents = new System.Collections.Generic.List<BimModelInfo>();
    private System.Collections.Generic.List<EntryGroup> sections = new System.Collections.Generic.List<EntryGroup>();
    /// <summary>
    /// Null until Refresh assigns it through ConnectService. ApplyDisciplineSelection,
    /// ApplyDescription and UploadFiles all use it, so they depend on Refresh having run first.
    /// </summary>
    private ExportConfig service;
    /// <summary>
    /// Starts empty and is replaced by LoadRequest with the result of BuildExtraFields. TryUpload
    /// passes it unchanged to every upload-data and file call it makes.
    /// </summary>
    private System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueStringString> extraFields = new System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueStringString>();
    /// <summary>
    /// Null until BuildColumns assigns it. GetColumns copes with null, but FindColumn and
    /// FindAllColumns dereference it directly.
    /// </summary>
    private System.Collections.Generic.List<BoxProperty> columns;
    /// <summary>
    /// Assigned by LoadRequest and LoadAllDocuments from repository.GetSheet. DisableRoomPreview
    /// reads its hidden flag and needs it to be non-null.
    /// </summary>
    public ViewOptions Progress;

    public System.Collections.Generic.List<SourceLevel> Groups
    {
        get
        {
            return groups;
        }
        private set
        {
            groups = value;
        }
    }

    public BuildingIds Request
    {
        get
        {
            return request;
        }
        private set
        {
            request = value;
        }
    }

    /// <summary>
    /// Replaced by Refresh with the location keys of all revisions within 30 seconds of the newest
    /// one. It is left as it was when there are no sections or documents.
    /// </summary>
    public System.Collections.Generic.List<string> Identifiers = new System.Collections.Generic.List<string>();
    public string GetFolderPath()
    {
        return folderPath;
    }

    public void SetFolderPath(string path)
    {
        folderPath = path;
    }

    public System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> SelectedFiles
    {
        get
        {
            return selectedFiles;
        }
        private set
        {
            selectedFiles = value;
        }
    }

    /// <summary>
    /// Starts empty and is replaced as a whole by UploadFiles. Every file lookup in this class and
    /// ProcessColumn search this list.
    /// </summary>
    public System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> AllFiles = new System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File>();
    public string GetUploadKey()
    {
        return uploadKey;
    }

    private void SetUploadKey(string key)
    {
        uploadKey = key;
    }

    public bool IsFilesLoaded
    {
        get
        {
            return isFilesLoaded;
        }
        private set
        {
            isFilesLoaded = value;
        }
    }

    internal Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_UploadLayout GetLayout()
    {
        return layout;
    }

    private void SetLayout(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_UploadLayout value)
    {
        layout = value;
    }

    public System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Folder> GetFolders()
    {
        return folders;
    }

    public void SetFolders(System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Folder> value)
    {
        folders = value;
    }

    public Calbedex.Plugins.Core.RPC.CAD_BoxUploadData GetBoxUploadData()
    {
        return boxUploadData;
    }

    public void SetBoxUploadData(Calbedex.Plugins.Core.RPC.CAD_BoxUploadData value)
    {
        boxUploadData = value;
    }

    /// <summary>
    /// Only records the three values. Loading documents, sections and files happens in separate
    /// calls after this one.
    /// </summary>
    public void Initialize(BuildingIds ids, string path, bool fullRefresh)
    {
        Request = ids;
        SetFolderPath(path);
        IsFullRefresh = fullRefresh;
    }

    public System.Collections.Generic.List<BimModelInfo> GetDocuments()
    {
        return documents;
    }

    public void SetDocuments(System.Collections.Generic.List<BimModelInfo> value)
    {
        documents = value;
    }

    public System.Collections.Generic.List<EntryGroup> GetSections()
    {
        return sections;
    }

    public void SetSections(System.Collections.Generic.List<EntryGroup> value)
    {
        sections = value;
    }

    public System.Collections.Generic.Dictionary<string, string> GetTitleLookup()
    {
        return titleLookup;
    }

    private void SetTitleLookup(System.Collections.Generic.Dictionary<string, string> value)
    {
        titleLookup = value;
    }

    public ExportConfig Service
    {
        get
        {
            return service;
        }
        private set
        {
            service = value;
        }
    }

    public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueStringString> GetExtraFields()
    {
        return extraFields;
    }

    private void SetExtraFields(System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueStringString> value)
    {
        extraFields = value;
    }

    /// <summary>
    /// Returns the file found by guid, typed as IDocumentInfo, or null when AllFiles has no file
    /// with that NativeFileGuid.
    /// </summary>
    public IDocumentInfo LookupFile(string guid)
    {
        return FindFileByGuid(guid);
    }

    internal Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File FindFileByGuid(string guid)
    {
        // List.Find returns the first file whose NativeFileGuid equals the guid under ordinal
        // string equality, or null when there is none.
        return AllFiles.Find(file => file.NativeFileGuid == guid);
    }

    public Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File FindFile(System.Predicate<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> match)
    {
        return AllFiles.Find(match);
    }

    public System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> FindAllFiles(System.Predicate<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> match)
    {
        return AllFiles.FindAll(match);
    }

    /// <summary>
    /// Stores the list reference as given, so later changes the caller makes to that list show
    /// through SelectedFiles. The flag marks that files and key have been set.
    /// </summary>
    public void LoadFiles(System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> files, string key)
    {
        SelectedFiles = files;
        SetUploadKey(key);
        IsFilesLoaded = true;
    }

    internal void ApplyLayout(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_UploadLayout value)
    {
        SetLayout(value);
    }

    public void ApplyDisciplineSelection(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection selection)
    {
        // Needs Service to be set by Refresh first. With a null Service this line throws
        // NullReferenceException.
        Service.SetActiveSelection(selection);
    }

    public void ApplyDescription(string description)
    {
        Service.SetSource(description);
    }

    /// <summary>
    /// Always returns a new config. If LoadFromXml throws, the exception is only logged and the
    /// config comes back without whatever that call would have loaded. Refresh passes a null
    /// address when there are no revisions.
    /// </summary>
    public ExportConfig ConnectService(string address)
    {
        ExportConfig config = CreateServiceInstance();
        try
        {
            config.LoadFromXml(address);
        }
        catch (System.Exception ex)
        {
            Logger.Error(StringResolver.ResolveString(-1736890437), ex);
        }
        return config;
    }

    protected ExportConfig CreateServiceInstance()
    {
        return new ExportConfig();
    }

    /// <summary>
    /// Unlike GetColumns, this method and FindColumn need BuildColumns to have run first, because
    /// they call straight into the columns field.
    /// </summary>
    public System.Collections.Generic.List<BoxProperty> FindAllColumns(System.Predicate<BoxProperty> match)
    {
        return columns.FindAll(match);
    }

    public BoxProperty FindColumn(System.Predicate<BoxProperty> match)
    {
        return columns.Find(match);
    }

    public System.Collections.Generic.List<BoxProperty> GetColumns()
    {
        // The empty list returned for null is new on each call and is not stored, so adding to it
        // does not change the session.
        return columns ?? new System.Collections.Generic.List<BoxProperty>();
    }

    public System.Collections.Generic.List<BoxProperty> BuildColumns(ColumnSourceProvider provider, Calbedex.Plugins.Core.RPC.CAD_BoxUploadData data, ColumnNameProvider names)
    {
        // Columns are ordered as provider items, then property columns, then label columns.
        // ApplyColumns processes them in that order, and parent lookups take the first column with
        // a matching master id. Example: 2 provider items, 3 properties plus a status dropdown,
        // and 2 text names give 8 columns.
        System.Collections.Generic.List<BoxProperty> x = provider.ReadItems();
        System.Collections.Generic.List<BoxProperty> y = BuildPropertyColumns(data);
        System.Collections.Generic.List<BoxProperty> @as = BuildLabelColumns(names);
        columns = System.Linq.Enumerable.ToList<BoxProperty>(System.Linq.Enumerable.Concat<BoxProperty>(System.Linq.Enumerable.Concat<BoxProperty>((System.Collections.Generic.IEnumerable<BoxProperty>) x, (System.Collections.Generic.IEnumerable<BoxProperty>) y), (System.Collections.Generic.IEnumerable<BoxProperty>) @as));
        return columns;
    }

    /// <summary>
    /// Adds one ColumnProperty per property, then at most one dropdown column. A null data gives an
    /// empty list.
    /// </summary>
    private static System.Collections.Generic.List<BoxProperty> BuildPropertyColumns(Calbedex.Plugins.Core.RPC.CAD_BoxUploadData data)
    {
        System.Collections.Generic.List<BoxProperty> result = new System.Collections.Generic.List<BoxProperty>();
        if (data == null)
        {
            return result;
        }
        foreach (Calbedex.Plugins.Core.RPC.CAD_BoxProperty property in data.Properties)
        {
            // The width comes from the CAD column with the same PropertyDefinitionMasterID,
            // falling back to 100. Example: a property with master id 7 and a column entry for id
            // 7 with width 150 gets 150, and without that entry it gets 100.
            Calbedex.Plugins.Core.RPC.BoxCADColumn column = data.Columns.Find(c => c.PropertyDefinitionMasterID == property.PropertyDefinitionMasterID);
            int width = column != null ? column.ColumnWidth : 100;
            result.Add(new ColumnProperty(property, 99, width));
        }
        // Only the first existing file that requires a status code supplies the dropdown, even if
        // several files require one.
        if (data.ExistingFiles.Exists(file => file.StatusCodeRequired))
        {
            Calbedex.Plugins.Core.RPC.CAD_BoxFile statusFile = data.ExistingFiles.Find(file => file.StatusCodeRequired);
            ArgumentGuard.RequireNotNull<Calbedex.Plugins.Core.RPC.CAD_BoxFile>(statusFile, StringResolver.ResolveString(-1736890477), StringResolver.ResolveString(-1736890380));
            Calbedex.Plugins.Core.RPC.CAD_Dropdown dropdown = statusFile.StatusDropdown;
            // A status file without a dropdown adds no column. It is only logged at debug level.
            if (dropdown != null)
            {
                result.Add(new DropdownColumn(dropdown.Entries));
            }
            else
            {
                Logger.Debug(StringResolver.ResolveString(-1736890624), null);
            }
        }
        return result;
    }

    private static System.Collections.Generic.List<BoxProperty> BuildLabelColumns(ColumnNameProvider provider)
    {
        // A null provider contributes no label columns. Otherwise each text property name becomes
        // one LabelItem, with duplicates kept.
        if (provider == null)
        {
            return new System.Collections.Generic.List<BoxProperty>();
        }
        System.Collections.Generic.List<string> names = provider.GetTextPropertyNames();
        return System.Linq.Enumerable.ToList<BoxProperty>(System.Linq.Enumerable.Select<string, BoxProperty>(names, name => new LabelItem(name)));
    }

    public void SetLoadedData(System.Collections.Generic.List<BimModelInfo> loadedDocuments, System.Collections.Generic.List<EntryGroup> loadedSections)
    {
        // Replaces both lists with the given references and marks the session as loaded.
        SetDocuments(loadedDocuments);
        SetSections(loadedSections);
        IsLoaded = true;
    }

    internal void LoadRequest(IProjectRepository repository, BuildingIds ids, ProjectContext context)
    {
        // The summary and, below, the sheet are both fetched with ids.tkb and ids.tkc, so Progress
        // and the sections describe the same request.
        ProjectData x = repository.GetSummary(ids.tkb, new System.Nullable<int>(ids.tkc));
        // The documents list is replaced only when the summary has a project. Otherwise whatever
        // documents were there before stay.
        if (x.GetProject() != null)
        {
            SetDocuments(new System.Collections.Generic.List<BimModelInfo>() { BimModelInfo.Create(x.GetProject()) });
        }
        // Source files come first and output files after them in the list handed to
        // EntryGroup.FromRecord. The project is passed even when it is null.
        System.Collections.Generic.List<ExportLinkItem> y = System.Linq.Enumerable.ToList<ExportLinkItem>(System.Linq.Enumerable.Concat<ExportLinkItem>((System.Collections.Generic.IEnumerable<ExportLinkItem>) x.GetSourceFiles(), (System.Collections.Generic.IEnumerable<ExportLinkItem>) x.GetOutputFiles()));
        SetSections(EntryGroup.FromRecord(x.GetProject(), y));
        Progress = repository.GetSheet(ids.tkb, new System.Nullable<int>(ids.tkc));
        // The extra-field keys are built from the context rows using ids.tkd; see BuildExtraFields
        // for how duplicate keys are dropped.
        SetExtraFields(BuildExtraFields(context.GetRows(), x, ids.tkd));
    }

    internal void LoadAllDocuments(IProjectRepository repository, IPlanExporter exporter, int projectId, int sheetId, ProjectContext context)
    {
        // Both lists are cleared first, so each call rebuilds them from the context's CAD sources
        // alone. If a ValidationError escapes partway through, they hold only the sources
        // processed before it.
        SetDocuments(new System.Collections.Generic.List<BimModelInfo>());
        SetSections(new System.Collections.Generic.List<EntryGroup>());
        foreach (CadFileSource source in context.GetRecords())
        {
            System.Collections.Generic.List<ExportRecord> records = LoadExportRecords(repository, exporter, projectId, source);
            // Every record ends up in exactly one of the two lists: records without options become
            // models, and records with options become entry groups.
            System.Collections.Generic.List<BimModelInfo> models = GetModels(records);
            GetDocuments().AddRange(models);
            System.Collections.Generic.List<EntryGroup> groups = GetEntryGroups(records);
            GetSections().AddRange(groups);
        }
        // The sheet is read with the given sheetId and 0, unlike LoadRequest, which uses the
        // request ids.
        Progress = repository.GetSheet(sheetId, new System.Nullable<int>(0));
    }

    private System.Collections.Generic.List<ExportRecord> LoadExportRecords(IProjectRepository repository, IPlanExporter exporter, int projectId, CadFileSource source)
    {
        // Cast throws InvalidCastException if any value from the repository is not an
        // ExportRecord. The records are then checked with throwOnIssues false, so the exporter is
        // consulted before any ValidationError.
        System.Collections.Generic.List<ExportRecord> y = System.Linq.Enumerable.ToList<ExportRecord>(System.Linq.Enumerable.Cast<ExportRecord>(repository.GetValues(projectId, source.Guid)));
        y = ValidateRecords(exporter, y, false);
        return y;
    }

    private System.Collections.Generic.List<BimModelInfo> GetModels(System.Collections.Generic.List<ExportRecord> records)
    {
        // Keeps the records without options. The empty check only returns a fresh list, which
        // matches what the projection would give for no records.
        System.Collections.Generic.List<ExportRecord> filtered = System.Linq.Enumerable.ToList<ExportRecord>(System.Linq.Enumerable.Where<ExportRecord>(records, record => record.GetOptions() == null));
        if (CollectionUtility.IsEmptyOrNull<ExportRecord>(filtered))
        {
            return new System.Collections.Generic.List<BimModelInfo>();
        }
        return System.Linq.Enumerable.ToList<BimModelInfo>(System.Linq.Enumerable.Select<ExportRecord, BimModelInfo>(filtered, new System.Func<ExportRecord, BimModelInfo>(BimModelInfo.Create)));
    }

    private System.Collections.Generic.List<EntryGroup> GetEntryGroups(System.Collections.Generic.List<ExportRecord> records)
    {
        // Keeps the records that have options, the complement of GetModels, and turns each one
        // into an entry group.
        System.Collections.Generic.List<ExportRecord> filtered = System.Linq.Enumerable.ToList<ExportRecord>(System.Linq.Enumerable.Where<ExportRecord>(records, record => record.GetOptions() != null));
        if (CollectionUtility.IsEmptyOrNull<ExportRecord>(filtered))
        {
            return new System.Collections.Generic.List<EntryGroup>();
        }
        return System.Linq.Enumerable.ToList<EntryGroup>(System.Linq.Enumerable.Select<ExportRecord, EntryGroup>(filtered, new System.Func<ExportRecord, EntryGroup>(EntryGroup.FromRecord)));
    }

    private System.Collections.Generic.List<ExportRecord> ValidateRecords(IPlanExporter exporter, System.Collections.Generic.List<ExportRecord> records, bool throwOnIssues)
    {
        // Only records whose format has a non-zero GetByteCount value count as linked to a plan. Records
        // without a format are ignored here.
        System.Collections.Generic.IEnumerable<ExportRecord> linked = System.Linq.Enumerable.Where<ExportRecord>(records, record => record.GetFormat() != null && record.GetFormat().GetByteCount() != 0);
        // The plan ids keep duplicates and record order. Example: byte counts of 0, 12 and 12 give
        // planIds of 12 and 12, and the exporter is asked about both.
        System.Collections.Generic.List<int> planIds = System.Linq.Enumerable.ToList<int>(System.Linq.Enumerable.Select<ExportRecord, int>(linked, record => record.GetFormat().GetByteCount()));
        // With no linked records, the list is returned unchanged and the exporter is never asked.
        if (planIds.Count == 0)
        {
            return records;
        }
        // This is reached with true only through the Retry branch. Because the records are the
        // same, planIds is the same non-empty list, so that call throws here with this message.
        if (throwOnIssues)
        {
            throw new ValidationError(StringResolver.ResolveString(-1736890747), planIds);
        }
        // Continue keeps every record, including the linked ones. Nothing is filtered out.
        switch (exporter.ResolvePlanIds(planIds))
        {
            case ValidationResult2.Continue:
            {
                return records;
            }
            case ValidationResult2.Retry:
            {
                return ValidateRecords(exporter, records, true);
            }

            // Abort and any other result throw ValidationError carrying the plan ids.
            case ValidationResult2.Abort: 
            default:
            {
                throw new ValidationError(StringResolver.ResolveString(-1736890653), planIds);
            }
        }
    }

    internal void UploadFiles(ProjectContext context, BuildingIds ids, Calbedex.Plugins.Core.RPC.CAD_BoxUploadData data)
    {
        Logger.Debug(StringResolver.ResolveString(-1736890666), null);
        // The builder takes the request ids and the current Service, so Refresh should have run
        // first. Sections and documents must be loaded too, since they are passed in below.
        PluginFileBuilder x = new PluginFileBuilder(ids, Service);
        // A null data, or data without existing files, yields an empty list rather than a null
        // passed to Build.
        System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.CAD_BoxFile> y = data?.ExistingFiles ?? new System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.CAD_BoxFile>();
        // Replaces AllFiles as a whole. Files found through the lookups before this call are no
        // longer in the list.
        AllFiles = x.Build(context.GetRows(), context.GetRecords(), y, GetSections(), GetDocuments());
        Logger.Debug(string.Format(StringResolver.ResolveString(-1736890832), AllFiles.Count), null);
    }

    public void DisableRoomPreview()
    {
        // Runs only when Progress is hidden and throws if Progress is null. It disables the
        // room-export preview of the first model file in AllFiles. With no model file or no such
        // preview, nothing changes.
        if (Progress.GetHidden())
        {
            Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File model = AllFiles.Find(file => file.IsModel());
            Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PreviewSelection selection = model?.PreviewSelections.Find(preview => preview.Id == RoomExportKind.RoomExport);
            if (selection != null)
            {
                selection.IsEnabled = false;
            }
        }
    }

    public void SetGroups(System.Collections.Generic.List<SourceLevel> value)
    {
        Groups = value;
    }

    internal void ApplyColumns(AppContext context, System.Collections.Generic.List<BoxProperty> columnList)
    {
        // Columns are processed in list order. ProcessColumn may set parent ids on other columns
        // in this same list, including ones that come later.
        columnList.ForEach(column => ProcessColumn(context, columnList, column));
    }

    private void ProcessColumn(AppContext context, System.Collections.Generic.List<BoxProperty> columnList, BoxProperty column)
    {
        // Each column sees only the files its own filter picks from AllFiles, so UploadFiles has
        // to have filled AllFiles first.
        System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> files = column.FilterFiles(AllFiles);
        // Prepare runs before UpdateFiles, and both run only when ShouldRefresh is false. Columns
        // that report true skip both but still get their visibility and parent links below.
        if (!column.ShouldRefresh())
        {
            Logger.Debug(StringResolver.ResolveString(-1736886172) + column.GetPropertyName() + StringResolver.ResolveString(-1736886150), null);
            column.Prepare(context, files);
            Logger.Debug(StringResolver.ResolveString(-1736886197) + column.GetPropertyName() + StringResolver.ResolveString(-1736886189), null);
            column.UpdateFiles(context, files);
        }
        // The layout custom column is matched by master id. Its visibility is set from IsAvailable
        // no matter which branch ran above, and a column without a match leaves the layout
        // unchanged.
        Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn customColumn = GetLayout().CustomColumns.Find(c => c.PropertyDefinitionMasterId == column.GetMasterId());
        if (customColumn != null)
        {
            customColumn.IsVisible = column.IsAvailable(context);
        }
        foreach (Calbedex.Plugins.Core.Upload.RPC.Models.CustomPropertyId propertyId in column.GetCustomPropertyIds())
        {
            // Each custom property id is cast to int and matched against the master ids of the
            // whole list. The first match gets this column as its parent, and ids with no match
            // are skipped.
            columnList.Find(c => c.GetMasterId() == (int) propertyId)?.SetParentId(column.GetMasterId());
        }
    }

    public static System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueStringString> BuildExtraFields(System.Collections.Generic.List<DrawingInfo> drawings, ProjectData project, string key)
    {
        System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueStringString> x = new System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueStringString>();
        // Yields one pair per distinct external id, in drawing order. Two drawings that map to the
        // same external id yield one pair, carrying the first drawing's name.
        foreach (DrawingInfo drawing in drawings)
        {
            string externalId = ExternalIdBuilder.HashIfNeeded(drawing.Guid, key, null);
            if (x.Exists(pair => pair.Key == externalId))
            {
                continue;
            }
            x.Add(new Calbedex.Plugins.Core.RPC.KeyValueStringString
            {
                Key = externalId,
                Value = drawing.Name
            });
        }
        return x;
    }

    public bool Refresh()
    {
        if (PluginSession.IsSelectionLocked())
        {
            // ToDictionary throws if two sections share a key. Locked and unlocked selection key
            // sections differently, GetLocation here and GetSecondaryCode below, so uniqueness has to hold for
            // whichever key is in use.
            SetTitleLookup(System.Linq.Enumerable.ToDictionary<EntryGroup, string, string>(GetSections(), section => section.GetLocation(), section => section.Title));
        }
        else
        {
            SetTitleLookup(System.Linq.Enumerable.ToDictionary<EntryGroup, string, string>(GetSections(), section => section.GetSecondaryCode(), section => section.Title));
        }
        // Sections are added before documents. The order-preserving sort below depends on this to
        // break ties by favouring sections.
        System.Collections.Generic.List<RevisionInfo> e = new System.Collections.Generic.List<RevisionInfo>();
        e.AddRange(GetSections());
        e.AddRange(GetDocuments());
        // Takes the revision with the newest GetCreatedAt value across sections and documents. Ties keep
        // their input order, so a section wins over a document with the same time. When both lists
        // are empty the result is null.
        RevisionInfo x = System.Linq.Enumerable.FirstOrDefault<RevisionInfo>(System.Linq.Enumerable.OrderByDescending<RevisionInfo, System.DateTime>(e, revision => revision.GetCreatedAt()));
        // Service is replaced on every call, even when the list is empty. In that case the
        // category is null and any failure inside ConnectService is only logged.
        Service = ConnectService(x?.GetCategory());
        if (!System.Linq.Enumerable.Any<RevisionInfo>(e))
        {
            // With no revisions, the call succeeds without touching Identifiers.
            return true;
        }
        // On this path the call logs, shows a notice and returns false, leaving Identifiers as
        // they were.
        if (x == null)
        {
            Logger.Error(StringResolver.ResolveString(-1736890855), null);
            MessageBoxService.ShowNotice();
            return false;
        }
        // The window runs from 30 seconds before to 30 seconds after the newest revision, both
        // ends inclusive. Example: newest at t=100 s gives 70 to 130 s, so a document at 65 s is
        // left out and a section at 70 s is kept.
        System.DateTime startTime = x.GetCreatedAt() - new System.TimeSpan(0, 0, 30);
        System.DateTime endTime = x.GetCreatedAt() + new System.TimeSpan(0, 0, 30);
        // Collects the GetLocation key of every revision in the window, from both sections and documents,
        // so models and drawings saved together are selected as one set.
        Identifiers = System.Linq.Enumerable.ToList<string>(System.Linq.Enumerable.Select<RevisionInfo, string>(System.Linq.Enumerable.Where<RevisionInfo>(e, revision => startTime <= revision.GetCreatedAt() && revision.GetCreatedAt() <= endTime), revision => revision.GetLocation()));
        return true;
    }

    /// <summary>
    /// Collects upload data for each CAD source of the context and stores the merged result as the
    /// box upload data, returning true. A null connection or any caught exception returns false and
    /// leaves the stored box data as it was. CAD access decides whether full data with columns and
    /// properties is fetched, or only the existing files with empty column and property lists.
    /// </summary>
    public bool TryUpload(CadProgramConnectionBase connection, BuildingIds ids, ProjectContext context)
    {
        Calbedex.Plugins.Core.RPC.CAD_BoxUploadData x = null;
        bool y = PluginSession.CanAccessCad();
        try
        {
            if (connection == null)
            {
                Logger.Debug(StringResolver.ResolveString(-1736890814), null);
                return false;
            }
            // An empty source list fails this guard inside the try. Anything it throws is caught
            // by the general handler below, which reports it and returns false.
            ArgumentGuard.RequireNotEmpty<CadFileSource>(context.GetRecords(), StringResolver.ResolveString(-1736890987), StringResolver.ResolveString(-1736890882));
            ids.nmv(new System.Collections.Generic.Dictionary<string, System.Nullable<EntityId>>());
            bool selectionLocked = PluginSession.IsSelectionLocked();
            Logger.Debug(StringResolver.ResolveString(-1736891128), null);
            foreach (CadFileSource source in context.GetRecords())
            {
                // The file id passed to every call is the base name of the source, and a null
                // source passes null instead.
                string fileId = IdGenerator.GetBaseName(source != null ? source.Name : null);
                Calbedex.Plugins.Core.RPC.CAD_BoxUploadData data;
                if (y)
                {
                    if (selectionLocked)
                    {
                        int[] counts = new int[1];
                        BoxUploadHelper helper = new BoxUploadHelper();
                        data = helper.UploadBox(connection, counts, GetExtraFields(), fileId, new System.Nullable<int>(ids.tkc), ids.tka);
                    }
                    else
                    {
                        // Without a locked selection, the connection is asked directly. Both
                        // branches pass the same extra fields, file id, ids.tkc and ids.tka.
                        data = connection.GetUploadData(GetExtraFields(), fileId, new System.Nullable<int>(ids.tkc), ids.tka);
                    }
                }
                else
                {
                    Logger.Debug(StringResolver.ResolveString(-1736891025), null);
                    // Without CAD access, the columns and properties are empty lists, so
                    // BuildPropertyColumns adds no property columns later and only the existing
                    // files are fetched.
                    data = new Calbedex.Plugins.Core.RPC.CAD_BoxUploadData();
                    data.Columns = new System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCADColumn>();
                    data.Properties = new System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.CAD_BoxProperty>();
                    if (selectionLocked)
                    {
                        BoxUploadHelper helper = new BoxUploadHelper();
                        data.ExistingFiles = helper.GetBoxFiles(connection, GetExtraFields(), fileId, new System.Nullable<int>(ids.tkc), ids.tka);
                    }
                    else
                    {
                        data.ExistingFiles = connection.GetFiles(GetExtraFields(), fileId, new System.Nullable<int>(ids.tkc), ids.tka);
                    }
                }
                // SingleOrDefault throws InvalidOperationException when more than one existing
                // file is marked as the model file. That exception lands in the general handler.
                Calbedex.Plugins.Core.RPC.CAD_BoxFile modelFile = data != null ? System.Linq.Enumerable.SingleOrDefault<Calbedex.Plugins.Core.RPC.CAD_BoxFile>(data.ExistingFiles, file => file.ModelFile) : null;
                // Only a model file without an external id is recorded, keyed by the source guid
                // with its master id.
                if (modelFile != null && string.IsNullOrEmpty(modelFile.ExternalID))
                {
                    ids.nmu().Add(source.Guid, modelFile.MasterID);
                }
                // The first non-null data becomes the accumulator x. Each later result is merged
                // into it by SyncUploadData, so the stored data covers all sources.
                if (x == null)
                {
                    x = data;
                }
                else
                {
                    CadUploadDataProcessor.SyncUploadData(x, data);
                }
            }
        }
        catch (ApiClientBase.ServiceException ex)
        {
            // Each handler logs, shows a one-button error box with the shared title and a message
            // for its exception kind, and returns false without storing any data. Service errors,
            // network errors and access errors each get their own text.
            Logger.Error(Messages.hnr.ToText(), ex);
            TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding button = new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding
            {
                Kind = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonType.Primary,
                Label = Localizer.fqo(StringResolver.ResolveString(-1736858356)),
                ClickHandler = () => { }
            };
            MessageBoxService.ShowMessage(Messages.hne.Render(), Messages.hnr.ToText(), TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxIcon.Error, () => { }, new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding[]
            {
                button
            });
            return false;
        }
        catch (ApiClientBase.NetworkException ex)
        {
            Logger.Error(Messages.hnt.ToText(), ex);
            TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding button = new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding
            {
                Kind = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonType.Primary,
                Label = Localizer.fqo(StringResolver.ResolveString(-1736858356)),
                ClickHandler = () => { }
            };
            MessageBoxService.ShowMessage(Messages.hne.Render(), Messages.hnt.ToText(), TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxIcon.Error, () => { }, new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding[]
            {
                button
            });
            return false;
        }
        catch (ApiClientBase.AccessException ex)
        {
            Logger.Error(Messages.hns.ToText(), ex);
            TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding button = new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding
            {
                Kind = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonType.Primary,
                Label = Localizer.fqo(StringResolver.ResolveString(-1736858356)),
                ClickHandler = () => { }
            };
            MessageBoxService.ShowMessage(Messages.hne.Render(), Messages.hns.ToText(), TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxIcon.Error, () => { }, new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding[]
            {
                button
            });
            return false;
        }
        catch (System.Exception ex)
        {
            // Catches everything else raised in the loop, such as guard failures, a duplicate
            // model file or an error from the merge, and reports it with a general message.
            Logger.Error(StringResolver.ResolveString(-1736891070), ex);
            TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding button = new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding
            {
                Kind = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonType.Primary,
                Label = Localizer.fqo(StringResolver.ResolveString(-1736858356)),
                ClickHandler = () => { }
            };
            MessageBoxService.ShowMessage(Messages.hne.Render(), Messages.hnf.ToText(), TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxIcon.Error, () => { }, new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonBinding[]
            {
                button
            });
            return false;
        }
        // Reached only when every source was processed without an exception.
        Logger.Debug(StringResolver.ResolveString(-1736891258), null);
        // Without CAD access, the merged data is stored as is, with no dropdown clearing or
        // validation.
        if (!y)
        {
            SetBoxUploadData(x);
            return true;
        }
        // Dropdown values are cleared before validation. These two calls sit outside the try, so
        // an exception from them reaches the caller and the data is not stored.
        CadUploadDataProcessor.ClearDropdownValues(x);
        new UploadValidator().Validate(x);
        SetBoxUploadData(x);
        return true;
    }
}
