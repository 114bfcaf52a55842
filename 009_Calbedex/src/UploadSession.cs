/*
 * Holds the state of one upload session and moves it through a fixed sequence. Initialize sets the
 * target snapshot, which InitializeExporter reads to choose an exporter. LoadDisciplineRows uses
 * that exporter to resolve records and splits them into rows and changes. TryLoadSnapshot turns
 * the rows and changes into a change lookup, the discipline configuration and the recent pending
 * names, and ReloadFiles then collects Files from them. Custom properties are built once by
 * BuildCustomProperties and pushed onto files and layout columns by ApplyCustomProperties and
 * ApplyFileProperties. Most getters hand out the stored list itself, so callers and later steps
 * share and mutate the same objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using CustomPropertyId = Calbedex.Plugins.Core.Upload.Dialog.Properties.CustomPropertyId;

/// <summary>
/// Provides access to all data and logic handling for an upload session.
/// </summary>
internal sealed class UploadSession
{
    //----------------------------------------------------------------------
    // Private members
    //----------------------------------------------------------------------
    private readonly NameRegistry m_state;
    /// <summary>
    /// Created once in the constructor and readonly, so GetChangeTracker returns the same instance
    /// for the whole session.
    /// </summary>
    private readonly FileMappingIndex m_changeTracker;

    private string m_folderName;
    /// <summary>
    /// Set only through the private SetUploadName, which runs only inside SetSelectedFiles.
    /// </summary>
    private string m_uploadName;

    /// <summary>
    /// Null until ApplyLayout runs, and ApplyColumn reads its CustomColumns, so ApplyLayout must
    /// come before ApplyCustomProperties.
    /// </summary>
    private PluginWeb_UploadLayout m_uploadLayout;
    private List<PluginWeb_Folder> m_folders;
    private IHostServices m_folderTree;
    /// <summary>
    /// Maps a change's secondary code to its description; null until TryLoadSnapshot builds it.
    /// </summary>
    private Dictionary<string, string> m_changeLookup;

    /// <summary>
    /// Null until BuildCustomProperties runs. GetCustomProperties and FindTypedProperty fall back
    /// to an empty list, but FindAllCustomProperties and FindCustomProperty use the field directly.
    /// </summary>
    private List<BoxProperty> m_customProperties;

    /// <summary>
    /// These three lists start empty, so their getters return non-null lists before any load.
    /// </summary>
    private List<ProjectInfoRecord> m_rows = new List<ProjectInfoRecord>();
    private List<RecordSummary> m_changes = new List<RecordSummary>();
    private List<KeyValueStringString> m_settingPairs = new List<KeyValueStringString>();

    /// <summary>
    /// Assigned at the end of LoadDisciplineRows; DisableModelPreview reads it.
    /// </summary>
    public LayoutOptions Revisions;

    /// <summary>
    /// Chosen by InitializeExporter and passed into ResolveRecords by LoadDisciplineRows, so it
    /// must be set before rows are loaded.
    /// </summary>
    public IIdListConverter Exporter;

    /// <summary>
    /// Replaced as a whole by ReloadFiles; the Find methods and ApplyColumn search whichever list
    /// is current.
    /// </summary>
    public List<PluginWeb_File> Files = new List<PluginWeb_File>();

    /// <summary>
    /// Replaced by TryLoadSnapshot with the locations of the records created near the latest one.
    /// </summary>
    public List<string> PendingNames = new List<string>();

    //----------------------------------------------------------------------
    // Constructor
    //----------------------------------------------------------------------

    public UploadSession()
    {
        // Log is assigned only here, so it is never null after construction.
        Log = new TreeSelection();
        m_state = new NameRegistry();
        m_changeTracker = new FileMappingIndex();
    }

    //----------------------------------------------------------------------
    // Members
    //----------------------------------------------------------------------

    public NameRegistry GetState()
    {
        return m_state;
    }

    public FileMappingIndex GetChangeTracker()
    {
        return m_changeTracker;
    }

    /// <summary>
    /// Set by Initialize; InitializeExporter reads FirstStamp and SecondStamp from it, so
    /// Initialize must run first.
    /// </summary>
    public ConfigSnapshot Target { get; private set; }

    public string GetFolderName()
    {
        return m_folderName;
    }

    public void SetFolderName(string folderName)
    {
        m_folderName = folderName;
    }

    public List<PluginWeb_File> SelectedFiles { get; private set; }

    public string GetUploadName()
    {
        return m_uploadName;
    }

    private void SetUploadName(string uploadName)
    {
        m_uploadName = uploadName;
    }

    /// <summary>
    /// Becomes true in SetSelectedFiles; nothing in this class sets it back to false.
    /// </summary>
    public bool IsUploading { get; private set; }

    /// <summary>
    /// The upload layout of the project.
    /// </summary>
    internal PluginWeb_UploadLayout GetLayout()
    {
        return m_uploadLayout;
    }

    private void SetLayout(PluginWeb_UploadLayout uploadLayout)
    {
        m_uploadLayout = uploadLayout;
    }

    /// <summary>
    /// <para>The folders of the project.</para>
    /// </summary>
    public List<PluginWeb_Folder> GetFolders()
    {
        return m_folders;
    }

    public void SetFolders(List<PluginWeb_Folder> folders)
    {
        m_folders = folders;
    }

    public IHostServices GetFolderTree()
    {
        return m_folderTree;
    }

    private void SetFolderTree(IHostServices folderTree)
    {
        m_folderTree = folderTree;
    }

    /// <summary>
    /// Returns the stored list rather than a copy; LoadDisciplineRows appends to the rows through
    /// this getter.
    /// </summary>
    public List<ProjectInfoRecord> GetRows()
    {
        return m_rows;
    }

    /// <summary>
    /// Replaces the reference, so lists handed out earlier keep their old content.
    /// </summary>
    public void SetRows(List<ProjectInfoRecord> rows)
    {
        m_rows = rows;
    }

    public List<RecordSummary> GetChanges()
    {
        return m_changes;
    }

    public void SetChanges(List<RecordSummary> changes)
    {
        m_changes = changes;
    }

    public Dictionary<string, string> GetChangeLookup()
    {
        return m_changeLookup;
    }

    private void SetChangeLookup(Dictionary<string, string> changeLookup)
    {
        m_changeLookup = changeLookup;
    }

    /// <summary>
    /// Null until TryLoadSnapshot assigns it, and ApplyDisciplineSelection, ApplyDisciplineName and
    /// ReloadFiles all dereference or pass it on.
    /// </summary>
    public UploadConfiguration Disciplines { get; private set; }

    public List<KeyValueStringString> GetSettingPairs()
    {
        return m_settingPairs;
    }

    private void SetSettingPairs(List<KeyValueStringString> settingPairs)
    {
        m_settingPairs = settingPairs;
    }

    public TreeSelection Log { get; private set; }

    public void Initialize(ConfigSnapshot target, string folderName)
    {
        Target = target;
        SetFolderName(folderName);
    }

    public ICadFile FindFileByGuid(string guid)
    {
        // Returns the matching PluginWeb_File through the ICadFile interface, or null when no file
        // matches.
        return FindFileByNativeGuid(guid);
    }

    internal PluginWeb_File FindFileByNativeGuid(string guid)
    {
        // List.Find returns the first file whose NativeFileGuid equals the argument by string
        // equality, or null.
        return Files.Find(s => s.NativeFileGuid == guid);
    }

    public PluginWeb_File FindFile(Predicate<PluginWeb_File> match)
    {
        return Files.Find(match);
    }

    public List<PluginWeb_File> FindFiles(Predicate<PluginWeb_File> match)
    {
        // FindAll returns a new list, which is empty when nothing matches.
        return Files.FindAll(match);
    }

    /// <summary>
    /// Sets the selection, the upload name and the uploading flag together in one call.
    /// </summary>
    public void SetSelectedFiles(List<PluginWeb_File> selectedFiles, string uploadName)
    {
        SelectedFiles = selectedFiles;
        SetUploadName(uploadName);
        IsUploading = true;
    }

    internal void ApplyLayout(PluginWeb_UploadLayout uploadLayout)
    {
        SetLayout(uploadLayout);
    }

    public void ApplyDisciplineSelection(PluginWeb_DisciplineSelection pluginWebDisciplineSelection)
    {
        Disciplines.SetActiveSelection(pluginWebDisciplineSelection);
    }

    public void ApplyDisciplineName(string source)
    {
        Disciplines.SetSource(source);
    }

    /// <summary>
    /// Always returns a configuration. Anything LoadFromXml throws is logged and swallowed, and the
    /// created configuration is returned in whatever state the load left it.
    /// </summary>
    public UploadConfiguration OpenDisciplines(string xml)
    {
        UploadConfiguration configuration = CreateDisciplines();
        try
        {
            configuration.LoadFromXml(xml);
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.kjf(1874096176), ex);
        }
        return configuration;
    }

    protected UploadConfiguration CreateDisciplines()
    {
        return new UploadConfiguration();
    }

    //----------------------------------------------------------------------
    // In-memory properties

    public List<BoxProperty> FindAllCustomProperties(Predicate<BoxProperty> match)
    {
        return m_customProperties.FindAll(match);
    }

    public BoxProperty FindCustomProperty(Predicate<BoxProperty> match)
    {
        return m_customProperties.Find(match);
    }

    public List<BoxProperty> GetCustomProperties()
    {
        // The empty fallback list is not stored, so items added to it are lost.
        return m_customProperties ?? new List<BoxProperty>();
    }

    public TProperty FindTypedProperty<TProperty>(CustomPropertyId customPropertyId) where TProperty : BoxProperty
    {
        // Ids are compared as long values and the first match wins. The as cast yields null both
        // when nothing matches and when the match is of another property type.
        return GetCustomProperties().FirstOrDefault(s => (long)s.GetId() == (long)customPropertyId) as TProperty;
    }

    /// <summary>
    /// The order is container items, then folder properties, then text properties.
    /// ApplyCustomProperties walks this order, and FindTypedProperty returns the earliest match.
    /// Each call replaces the previous list.
    /// </summary>
    public List<BoxProperty> BuildCustomProperties(ItemContainer itemContainer, IHostServices hostServices, StoreAdapter storeAdapter)
    {
        List<BoxProperty> items = itemContainer.ReadItems();
        List<BoxProperty> folderProperties = CreateFolderProperties(hostServices);
        List<BoxProperty> textProperties = CreateTextProperties(storeAdapter);

        m_customProperties = items.Concat(folderProperties).Concat(textProperties).ToList();

        return m_customProperties;
    }

    private static List<BoxProperty> CreateFolderProperties(IHostServices hostServices)
    {
        List<BoxProperty> ret = new List<BoxProperty>();
        // Without host services no folder properties or dropdown are added.
        if (hostServices == null)
        {
            return ret;
        }

        foreach (PropertyDefinition definition in hostServices.GetItems())
        {
            int index = hostServices.GetIndex(definition.GetId());
            // A negative index from the host is replaced by 100 before the property is built.
            if (index < 0)
            {
                index = 100;
            }
            ret.Add(new BoxFolderProperty(definition, 99, index));
        }

        // The dropdown is added only when the host is available and is a SlideContent.
        if (hostServices.IsAvailable() && hostServices is SlideContent slideContent)
        {
            PropertyPlugin dropdownProperty = CreateDropdownProperty(slideContent);
            if (dropdownProperty != null)
            {
                ret.Add(dropdownProperty);
            }
        }
        return ret;
    }

    private static PropertyPlugin CreateDropdownProperty(SlideContent slideContent)
    {
        // Takes the first locked frame. If no frame is locked or it has no secondary dropdown, the
        // result is null.
        BoxPropertyDropdown dropdown = slideContent.Frames.FirstOrDefault(s => s.GetIsLocked())?.GetSecondaryDropdown();
        if (dropdown != null && !EnumHelpers.IsEmptyOrNull(dropdown.Entries))
        {
            return new PropertyPlugin(dropdown.Entries);
        }
        return null;
    }

    private static List<BoxProperty> CreateTextProperties(StoreAdapter storeAdapter)
    {
        // A null adapter yields no text properties.
        if (storeAdapter == null)
        {
            return new List<BoxProperty>();
        }
        List<string> names = storeAdapter.GetTextPropertyNames();
        // One TextPropertyProvider per name, in the adapter's order.
        return names.Select<string, BoxProperty>(name => new TextPropertyProvider(name)).ToList();
    }

    //----------------------------------------------------------------------
    // Rows and changes

    public void SetRowsAndChanges(List<ProjectInfoRecord> rows, List<RecordSummary> changes)
    {
        SetRows(rows);
        SetChanges(changes);
    }

    internal void LoadDisciplineRows(IProjectApiService projectApiService, long projectId, long buildingId, ImportResult importResult)
    {
        // Both lists are reset first, so repeated loads do not accumulate. If a config throws, the
        // lists keep what earlier configs added and Revisions is not updated.
        SetRows(new List<ProjectInfoRecord>());
        SetChanges(new List<RecordSummary>());
        foreach (PluginConfig config in importResult.GetRecords())
        {
            List<UploadRecord3> records = LoadRecords(projectApiService, Exporter, projectId, config);
            List<ProjectInfoRecord> rows = CreateRows(records);
            GetRows().AddRange(rows);
            List<RecordSummary> changes = CreateChanges(records);
            GetChanges().AddRange(changes);
        }
        Revisions = projectApiService.GetBuildingInfo(buildingId, 0L);
    }

    public void InitializeExporter(Identifier2 identifier)
    {
        // Both exporters take Target.FirstStamp, so Target must be set. Building-selection mode
        // uses project data, and the other mode uses the toolbar settings and SecondStamp.
        if (StoreProvider.UsesBuildingSelection())
        {
            Exporter = new ExportJob(StoreProvider.GetCurrentToolbar().GetProjectData(), identifier, Target.FirstStamp);
            return;
        }
        Exporter = new FmUploader(StoreProvider.GetCurrentToolbar().GetSettings(), Target.SecondStamp, Target.FirstStamp);
    }

    private List<UploadRecord3> LoadRecords(IProjectApiService projectApiService, IIdListConverter converter, long projectId, PluginConfig config)
    {
        // Cast requires every returned model to be an UploadRecord3; otherwise ToList throws
        // InvalidCastException.
        List<UploadRecord3> records = projectApiService.GetBuildingModels(projectId, config.Guid).Cast<UploadRecord3>().ToList();
        // The first pass runs with isRetry false, so the converter may be called.
        return ResolveRecords(converter, records, false);
    }

    private List<ProjectInfoRecord> CreateRows(List<UploadRecord3> records)
    {
        // Records with no drawing info become rows and records with one become changes, so each
        // record lands in exactly one of the two lists.
        List<UploadRecord3> unassigned = records.Where(s => s.GetDrawingInfo() == null).ToList();
        if (EnumHelpers.IsEmptyOrNull(unassigned))
        {
            return new List<ProjectInfoRecord>();
        }
        // Each unassigned record becomes one row, in input order.
        return unassigned.Select(ProjectInfoRecord.Create).ToList();
    }

    private List<RecordSummary> CreateChanges(List<UploadRecord3> records)
    {
        // This is the exact complement of the filter in CreateRows.
        List<UploadRecord3> assigned = records.Where(s => s.GetDrawingInfo() != null).ToList();
        if (EnumHelpers.IsEmptyOrNull(assigned))
        {
            return new List<RecordSummary>();
        }
        return assigned.Select(RecordSummary.FromRecord).ToList();
    }

    /// <summary>
    /// A record needs resolving when its uncommitted model info is present with a non-zero model id. The converter gets one
    /// retry: a Retry result calls this method again with isRetry set. If ids still remain on that
    /// second pass, it throws without calling the converter a second time.
    /// </summary>
    private List<UploadRecord3> ResolveRecords(IIdListConverter converter, List<UploadRecord3> records, bool isRetry)
    {
        List<long> ids = records
            .Where(s => s.GetUncommittedModelInfo() != null && s.GetUncommittedModelInfo().GetModelId() != 0L)
            .Select(s => s.GetUncommittedModelInfo().GetModelId())
            .ToList();
        // When no record has a non-zero model id there is nothing to resolve, so the converter is
        // never called.
        if (ids.Count == 0)
        {
            return records;
        }
        if (isRetry)
        {
            throw new KeyBuilder(StringTable.kjf(1874071496), ids);
        }
        switch (converter.ConvertIds(ids))
        {
            // Ok returns the same list object; the records themselves are not changed here.
            case ResultCode.Ok:
                return records;
            case ResultCode.Retry:
                return ResolveRecords(converter, records, true);
            case ResultCode.Error:
            // Error and any unrecognized result code both throw with the unresolved ids.
            default:
                throw new KeyBuilder(StringTable.kjf(1874071522), ids);
        }
    }

    internal void ReloadFiles(ImportResult importResult, ConfigSnapshot snapshot, IHostServices hostServices)
    {
        FileLogger.Debug(StringTable.kjf(1874071479), null);
        // The collector gets the snapshot argument rather than Target, together with the current
        // Disciplines.
        FileCollector fileCollector = new FileCollector(snapshot, Disciplines);
        // Files is replaced, not merged, and is built from the rows and changes currently held by
        // the session.
        Files = fileCollector.CollectFiles(importResult.GetRows(), importResult.GetRecords(), hostServices, GetChanges(), GetRows());
        FileLogger.Debug(string.Format(StringTable.kjf(1874071381), Files.Count), null);
    }

    public void DisableModelPreview()
    {
        // Only when the building info reports surroundings; Revisions must already be loaded.
        if (Revisions.GetSurroundings())
        {
            // Only the first model file is checked. A missing file or a missing RoomExport
            // selection leaves everything unchanged.
            PluginWeb_File modelFile = Files.Find(s => s.IsModel());
            PluginWeb_PreviewSelection roomExport = modelFile?.PreviewSelections.Find(s => s.Id == PreviewSelectionId.RoomExport);
            if (roomExport != null)
            {
                roomExport.IsEnabled = false;
            }
        }
    }

    internal void ApplyCustomProperties(UploadPluginBase plugin, List<BoxProperty> properties)
    {
        // The same list is passed to each ApplyColumn call, so a property handled earlier can
        // still have its parent id set by a later property.
        properties.ForEach(property => ApplyColumn(plugin, properties, property));
    }

    private void ApplyColumn(UploadPluginBase plugin, List<BoxProperty> properties, BoxProperty property)
    {
        // Filters the session's Files, not a caller-supplied list.
        List<PluginWeb_File> files = property.FilterFiles(Files);
        // Refreshing properties skip Prepare and UpdateFiles but still get column visibility and
        // child linking. For the others, Prepare runs before UpdateFiles.
        if (!property.ShouldRefresh())
        {
            FileLogger.Debug(string.Concat(StringTable.kjf(1874096255), property.GetPropertyName(), StringTable.kjf(1874096241)), null);
            property.Prepare(plugin, files);
            FileLogger.Debug(string.Concat(StringTable.kjf(1874096224), property.GetPropertyName(), StringTable.kjf(1874096136)), null);
            property.UpdateFiles(plugin, files);
        }

        // Matches the layout column by master id compared as long; GetLayout must not be null
        // here.
        PluginWeb_CustomColumn customColumn = GetLayout().CustomColumns.Find(s => (long)s.PropertyDefinitionMasterId == (long)property.GetId());
        if (customColumn != null)
        {
            customColumn.IsVisible = property.IsAvailable(plugin);
        }

        foreach (CustomPropertyId customPropertyId in property.GetCustomPropertyIds())
        {
            // Each listed child property records this property as its parent; ids with no matching
            // property are skipped.
            properties.Find(s => (long)s.GetId() == (long)customPropertyId)?.SetParentId(property.GetId());
        }
    }

    internal void ApplyFileProperties(UploadPluginBase plugin, List<PluginWeb_File> files)
    {
        // A null or empty file list does nothing.
        if (EnumHelpers.IsEmptyOrNull(files))
        {
            return;
        }

        // Only properties whose id appears on at least one of the given files are processed.
        HashSet<Identifier2> masterIds = new HashSet<Identifier2>(files
            .SelectMany(s => s.Properties)
            .Select(s => s.PropertyDefinitionMasterID));

        // Properties come from the plugin's upload model, not this session, and
        // GpsSyncedDateProperty is always excluded.
        foreach (BoxProperty property in plugin.UploadModel().FindAllCustomProperties(s => masterIds.Contains(s.GetId()) && !(s is GpsSyncedDateProperty)))
        {
            List<PluginWeb_File> propertyFiles = property.FilterFiles(files);
            property.UpdateFiles(plugin, propertyFiles);
            if (property is BoxFolderProperty)
            {
                foreach (PluginWeb_File file in propertyFiles)
                {
                    PluginWeb_Property fileProperty = file.GetPropertyIfExists(property.GetId());
                    if (fileProperty != null)
                    {
                        // Editability and its reason are set per file from the property's check.
                        fileProperty.IsEditable = property.CheckEditable(plugin, file, out string editableReason);
                        fileProperty.EditableReason = editableReason;
                    }
                }
            }
            // Folder property providers are applied while the project has folder access, the gate
            // their own editing uses.
            // All other properties decide for themselves.
            if (property is FolderPropertyProvider ? StoreProvider.HasFolders() : property.CanApplyToFiles())
            {
                property.ApplyToFiles(plugin, propertyFiles);
            }
        }
    }

    public bool TryLoadSnapshot()
    {
        // The first change with a given secondary code is kept. Calling this method again
        // replaces the lookup rather than merging into it.
        SetChangeLookup(GetChanges().GroupBy(s => s.GetSecondaryCode()).ToDictionary(group => group.Key, group => group.First().GetDescription()));

        List<ArticleRecord> records = new List<ArticleRecord>();
        // Changes are added before rows, and that order decides ties in the sort below.
        records.AddRange(GetChanges());
        records.AddRange(GetRows());

        // OrderByDescending is stable, so when a change and a row share the newest time, the
        // change is chosen.
        ArticleRecord latest = records.OrderByDescending(s => s.GetCreatedAt()).FirstOrDefault();
        // With no records, latest is null and the configuration is opened with a null category.
        Disciplines = OpenDisciplines(latest?.GetCategory());

        // With no records the method succeeds and leaves PendingNames as it was.
        if (!records.Any())
        {
            return true;
        }
        if (latest == null)
        {
            FileLogger.Error(StringTable.kjf(1874071420), null);
            MessageBoxService.ShowDefaultMessage();
            return false;
        }

        // The window is inclusive on both ends. No record is newer than latest, so in effect it
        // keeps records from up to 30 seconds before it: a record 30 seconds older is kept, and
        // one 31 seconds older is dropped.
        DateTime start = latest.GetCreatedAt() - new TimeSpan(0, 0, 30);
        DateTime end = latest.GetCreatedAt() + new TimeSpan(0, 0, 30);
        PendingNames = records
            .Where(s => start <= s.GetCreatedAt() && s.GetCreatedAt() <= end)
            .Select(s => s.GetLocation())
            .ToList();
        return true;
    }

    public bool TryBuildSelection(IProjectDataSource projectDataSource, long projectId,
        IEnumerable<(string, string, bool)> columns, IEnumerable<(long, string, bool)> existingColumns)
    {
        // This inner join emits one option per matching column and existing pair, and each one
        // carries the existing max size. The Concat below then adds each column with no matching
        // existing entry, with a null max size.
        IEnumerable<ExportOptions2> joinedOptions = columns.Join(existingColumns,
            column => column.Item1,
            existing => existing.Item2,
            (column, existing) =>
            {
                // Column tuples are key, title and enabled; existing tuples are max size, key and
                // a flag unused here. For example, columns ("a","A",true) and ("b","B",false) with
                // existing (40,"a",x) give A with max size 40, and the Concat adds B with null.
                ExportOptions2 options = new ExportOptions2();
                options.SetTitle(column.Item2);
                options.SetMaxSize(existing.Item1);
                options.SetNote(column.Item1);
                options.SetEnabled(column.Item3);
                return options;
            });

        // existingColumns is enumerated once for every column to test for a matching key.
        IEnumerable<ExportOptions2> columnOptions = columns.Where(column => !existingColumns.Any(existing => existing.Item2 == column.Item1)).Select(column =>
        {
            ExportOptions2 options = new ExportOptions2();
            options.SetTitle(column.Item2);
            options.SetNote(column.Item1);
            options.SetMaxSize(null);
            options.SetEnabled(column.Item3);
            return options;
        });

        // ToList forces both lazy sequences once, before they are handed on. The column sources
        // are enumerated here, not inside GetItemCollection.
        List<ExportOptions2> allOptions = joinedOptions.Concat(columnOptions).ToList();
        // When the data source returns null, the method returns false and the stored folder tree
        // is left unchanged.
        ItemCollectionHolder folderTree = projectDataSource.GetItemCollection(projectId, allOptions);
        if (folderTree == null)
        {
            return false;
        }
        SetFolderTree(folderTree);
        return true;
    }
}
