/*
 * Builds the input for a file-mapping service from the plugin's import result and upload model,
 * and stores the mapping rows it returns in serviceFiles. BuildContext and the dialog commands
 * read those rows, so LoadMappings must run first or Files stays null. ApplyMappings takes the
 * edited rows back and resolves each state. It picks out the upload files whose state, folder or
 * mapped key no longer match, reloads the change tracker, and updates persistent state for each
 * changed file. It then runs the drawing or model mapper on that file, applies properties to the
 * changed files and sends them to the plugin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FileMappingUploader : IUserSessionProvider
{
  /// <summary>
  /// Identifier of the file property that receives the folder path in RunBox360VersionPreprocessor.
  /// </summary>
  private const long FolderPathPropertyId = -996L;

  private readonly UploadPluginBase plugin;
  private readonly UploadSession session;
  private readonly IFileMappingService mappingService;

  /// <summary>
  /// Both mappers are static, so every uploader instance shares them; drawings go through
  /// DrawingMapper and models through ModelMapper.
  /// </summary>
  private static readonly UploadFileMapper DrawingMapper = new UploadFileMapper();

  private static readonly PluginFileMapper2 ModelMapper = new PluginFileMapper2();
  /// <summary>
  /// Null until LoadMappings runs; BuildContext passes it through as-is.
  /// </summary>
  private List<PluginWeb_FileMappingData> serviceFiles;

  public FileMappingUploader(UploadPluginBase plugin, UploadSession session, IFileMappingService mappingService)
  {
    this.plugin = plugin;
    this.session = session;
    this.mappingService = mappingService;
  }

  /// <summary>
  /// The window geometry is fixed. The description is an absolute URI built by joining the
  /// session-based base URL and a path segment, so a malformed join makes new Uri throw
  /// UriFormatException. The command list is handed to SetLayers before AddCommands receives it by
  /// ref, so options keeps the original list instance.
  /// </summary>
  public RenderOptions GetRenderOptions()
  {
    RenderOptions options = new RenderOptions();
    options.SetName(StringTable.Get(1874098020));
    options.SetWidth(1000);
    options.SetLeft(1200);
    options.SetHeight(500);
    options.SetTop(600);

    string baseUrl = this.plugin.GetSessionId() + StringTable.Get(1874121952);
    var commands = new List<PluginCommands>()
    {
      new FileMappingServiceCommands(this),
    };

    options.SetDescription(new Uri(string.Join(StringTable.Get(1874119644), new string[] { baseUrl, StringTable.Get(1874097938) })).ToString());
    options.SetLayers(commands);
    this.plugin.AddCommands(ref commands);
    return options;
  }

  public void LoadMappings(List<string> nativeFileIds)
  {
    // A null or empty id list gives an empty set, which GetFileMappingPreprocessorData treats as
    // "no filter", so every file is sent to the service. Duplicate ids collapse.
    var nativeFileIdSet = new HashSet<string>(nativeFileIds ?? new List<string>());
    var mappingData = this.GetFileMappingPreprocessorData(this.plugin, nativeFileIdSet);

    this.serviceFiles = this.mappingService.GetFileMappings(mappingData);
  }

  public void SubmitRequest()
  {
    // Options are rebuilt on each call, so each run gets a new command list bound to this
    // instance.
    var options = this.GetRenderOptions();
    IPluginContext context = this.plugin.GetCommandRegistry().RunCommands<RenderOptions>(options);
    this.plugin.GetCommandRegistry().RegisterContext(context);
  }

  public string GetProjectName()
  {
    return this.session.GetFolderName();
  }

  public PluginWeb_FileMappingContext BuildContext()
  {
    // The sheet number column is shown only when at least one row has a non-empty SheetNumber.
    // When serviceFiles is null, the lifted comparison null == true is false.
    return new PluginWeb_FileMappingContext()
    {
      HasFolderAccess = StoreProvider.HasFolders(),
      ShowSheetNumberColumn = this.serviceFiles?.Any(data => !string.IsNullOrEmpty(data.SheetNumber)) == true,
      Files = this.serviceFiles,
    };
  }

  public List<BoxPropertyDropdown> GetBoxDropdowns(List<string> path, long? folderId)
  {
    // A null or empty path returns no dropdowns, and no folder lookup happens.
    if (EnumHelpers.IsEmptyOrNull(path))
    {
      return new List<BoxPropertyDropdown>();
    }

    // A folderId of -1 is treated like no folder: no entries are fetched and each dropdown gets an
    // empty existing-entry list.
    var hasFolderId = folderId.HasValue && folderId.Value != -1L;
    var existingEntries = hasFolderId
      ? this.FetchExistingCalbedexFolderEntriesForCurrentBoxBranch(folderId.Value).Cast<ICalbedexUser>().ToList()
      : new List<ICalbedexUser>();

    // Existing entries are fetched once and the same list is shared by the dropdown built for each
    // path entry.
    return path.Select(
        (pathEntry) =>
        {
          return this.mappingService.BuildPropertyDropdown(
            this.plugin.UploadModel().GetState(),
            this.plugin.UploadModel().GetChangeTracker(),
            pathEntry,
            folderId,
            existingEntries);
        })
      .ToList();
  }

  public bool HasMappings(List<PluginWeb_FileMappingData> files)
  {
    // True for a null or empty list, or when any row resolves to a state other than the enum's
    // zero value.
    return EnumHelpers.IsEmptyOrNull(files)
      || files.Any(data => FileMappingResolver.ResolveStateFromData(data) != default(FileMappingState));
  }

  public void ApplyMappings(List<PluginWeb_FileMappingData> files)
  {
    // Each row's State is overwritten in place, so the caller's objects carry the resolved states
    // afterwards.
    files.ForEach(data => data.State = FileMappingResolver.ResolveStateFromData(data));

    // ToDictionary throws on two rows with the same NativeFileGuid.
    var metaDataByFileGuid = files.ToDictionary(data => data.NativeFileGuid);

    // The list is built before LoadMappings runs, so the comparison sees the tracker's
    // export model ids as they stood before this batch was saved.
    var changedFiles = this.plugin.UploadModel().Files.Where(
      (pw_File) => metaDataByFileGuid.ContainsKey(pw_File.NativeFileGuid)
                   && !this.IsFileMappingDataValidAfterResolution(
                     file: pw_File,
                     dataServiceState: metaDataByFileGuid[pw_File.NativeFileGuid])).ToList();

    this.plugin.UploadModel().GetChangeTracker().LoadMappings(files);

    foreach (var file in changedFiles)
    {
      var mappingData = metaDataByFileGuid[file.NativeFileGuid];
      this.UpdateFileMappingDataInPersistentStorage(file, mappingData);
      // Files that are neither drawings nor models still get their persistent entry updated, but
      // no mapper runs on them.
      if (file.IsDrawing())
      {
        this.RunMappingTypePreprocessor<ProjectInfo, RecordSummary>(file, mappingData, DrawingMapper, true);
      }
      else if (file.IsModel())
      {
        this.RunMappingTypePreprocessor<PluginConfig, ProjectInfoRecord>(file, mappingData, ModelMapper, false);
      }
    }

    // Only the changed files are passed on; files whose mapping already matched are left
    // untouched.
    this.plugin.UploadModel().ApplyFileProperties(this.plugin, changedFiles);
    this.plugin.SendFilesUpdate(changedFiles);
  }

  private bool IsFileMappingDataValidAfterResolution(
    PluginWeb_File file,
    PluginWeb_FileMappingData dataServiceState)
  {
    // object.Equals treats two null folder ids as equal, so a file and row that both lack a folder
    // pass this check.
    if (file.FileMappingState != dataServiceState.State
        || !object.Equals(file.BoxData?.FolderId, dataServiceState.FolderId))
    {
      return false;
    }

    // A New row skips the key check. For other states, example: both Overwrite, both folder 5,
    // tracker key "A" but selected key "B" gives false, so the file counts as changed.
    return (dataServiceState.State != FileMappingState.New)
      ? this.plugin.UploadModel().GetChangeTracker().GetMappedKey(file.NativeFileGuid) ==
        dataServiceState.CalbedexFiles?.SelectedEntry?.Key
      : true;
  }

  private void UpdateFileMappingDataInPersistentStorage(
    PluginWeb_File sourceFile,
    PluginWeb_FileMappingData data)
  {
    var mappingData = data;
    // Only Overwrite keeps a stored entry, holding the selected key; every other state removes it.
    // Overwrite therefore needs CalbedexFiles.SelectedEntry to be non-null.
    if (mappingData.State != FileMappingState.Overwrite)
    {
      this.plugin
        .UploadModel()
        .GetState()
        .RemoveEntry(sourceFile.NativeFileGuid);
    }
    else
    {
      this.plugin
        .UploadModel()
        .GetState()
        .SetEntry(
          sourceFile.NativeFileGuid,
          data.CalbedexFiles.SelectedEntry.Key);
    }
  }

  private void RunMappingTypePreprocessor<TSourceData, TBimData>(
    PluginWeb_File file,
    PluginWeb_FileMappingData data,
    FileUploadMapper<TSourceData, TBimData> mapper,
    bool isDrawing)
    where TBimData : ArticleRecord
  {
    // Enum values not listed here fall out of the switch with no action.
    switch (data.State)
    {
      case FileMappingState.MappedToExisting:
        this.RunExistingResolutionPreprocessor(file, data, mapper);
        return;
      case FileMappingState.Overwrite:
      {
        // A model in Overwrite breaks out and gets no mapper work. A drawing is initialised like a
        // new file and then refreshed from persisted data.
        if (isDrawing)
        {
          this.RunNewMapDataPreprocessor(file, data, mapper);
          this.UpdateModelDataForResolvedFromPersistentSource(file);
          return;
        }

        break;
      }
      case FileMappingState.New:
      {
        this.RunNewMapDataPreprocessor(file, data, mapper);
        return;
      }
      case FileMappingState.AutoMapped:
        FileLogger.Debug(
          string.Format(
            "File {0} has already been resolved " +
            "with state {1} and will not undergo any further resolution logic. \n" +
            "Aborting...",
            file.NativeCadName,
            data.State),
          null);
        return;
      case FileMappingState.Unresolved:
        // Unresolved must not reach this point; HasMappings and ApplyMappings are expected to have
        // resolved every row.
        throw new InvalidOperationException("Invalid file state " + file.NativeCadName + " STATE OF FILE SHOULD BE RESOLVED");
    }
  }

  private void RunExistingResolutionPreprocessor<TSourceData, TBimData>(
    PluginWeb_File file,
    PluginWeb_FileMappingData data,
    FileUploadMapper<TSourceData, TBimData> mapper)
    where TBimData : ArticleRecord
  {
    // The provider cast throws InvalidCastException if the mapped entry's provider is not the
    // mapper's record type.
    var calbedexEntry = this.mappingService.MapFile(data);
    mapper.ApplyMetadata(file, (TBimData)calbedexEntry.GetProvider());

    // Source data from the mapped entry is applied only outside facility projects; facility
    // projects get metadata only.
    if (!StoreProvider.IsFacilityProject())
    {
      mapper.ApplySource(
        file,
        calbedexEntry.GetContext(),
        this.plugin.UploadModel().GetFolderTree(),
        default(Identifier2?));
    }

    file.FileMappingState = FileMappingState.MappedToExisting;
  }

  private void RunNewMapDataPreprocessor<TSourceData, TBimData>(
    PluginWeb_File file,
    PluginWeb_FileMappingData data,
    FileUploadMapper<TSourceData, TBimData> mapper)
    where TBimData : ArticleRecord
  {
    bool hasFolderAccess = StoreProvider.HasFolders();

    // InitializeFile is skipped only when both file and row are already New. For example, a New
    // file whose row is Overwrite is reinitialised.
    if (file.FileMappingState != FileMappingState.New || data.State != FileMappingState.New)
    {
      mapper.InitializeFile(file, this.plugin.UploadModel().GetFolderTree(), hasFolderAccess);
    }

    if (hasFolderAccess)
    {
      this.RunBox360VersionPreprocessor(file, data);
    }

    // The state is copied last, so a later IsFileMappingDataValidAfterResolution compares against
    // the row's state.
    file.FileMappingState = data.State;
  }

  private void UpdateModelDataForResolvedFromPersistentSource(PluginWeb_File file)
  {
    var persistentData = this.plugin.UploadModel().GetState().FindItem(file.NativeFileGuid);
    // With no persisted item the file keeps its current ids and version and only a warning is
    // logged.
    if (persistentData == null)
    {
      FileLogger.Warn("Could not retrieve file mapping for CS-file " + file.NativeCadName, null);
      return;
    }

    // The building model id is replaced only when a value is stored. The other three fields are
    // overwritten even when the stored values are null.
    long? fileExternalId = persistentData.GetBuildingModelId();
    if (fileExternalId.HasValue)
    {
      file.BuildingModelId = (Identifier2)fileExternalId.Value;
    }

    file.DrawingExternalId = persistentData.GetDrawingExternalId();
    file.BuildingModelExternalId = persistentData.GetBuildingModelExternalId();
    file.BoxData.Version = persistentData.GetVersion();
  }

  private void RunBox360VersionPreprocessor(PluginWeb_File revitFile, PluginWeb_FileMappingData data)
  {
    // BoxData must be non-null here, and the property is updated only if the file already has it.
    revitFile.BoxData.FolderId = data.FolderId;
    revitFile.BoxData.Path = data.FolderPath;

    var propIfExists = revitFile.GetPropertyIfExists((Identifier2)FolderPathPropertyId);
    if (propIfExists != null)
    {
      propIfExists.TextValue = data.FolderPath;
    }
  }

  private List<Attachment> FetchExistingCalbedexFolderEntriesForCurrentBoxBranch(long folderIdLong)
  {
    // Without building selection no folder lookup or state registration happens.
    if (!StoreProvider.UsesBuildingSelection()) return new List<Attachment>();

    // A null result from the plugin becomes an empty list. The entries are registered into the
    // session state when that state exists.
    List<Attachment> entries = this.plugin.GetFoldersByParent(folderIdLong) ?? new List<Attachment>();
    this.plugin.UploadModel().GetState()?.RegisterItems(entries);

    return entries;
  }

  private FileMappingBundle GetFileMappingPreprocessorData(UploadPluginBase uploadPlugin, HashSet<string> nativeFileGuids)
  {
    bool shouldFilter = !EnumHelpers.IsEmptyOrNull(nativeFileGuids);
    // Records, rows and upload files all use the same GUID filter; an empty set keeps every item.
    var bim = uploadPlugin.GetImportResult().GetRecords().Where(f => !shouldFilter || nativeFileGuids.Contains(f.Guid)).ToList();
    var drawings = uploadPlugin.GetImportResult().GetRows().Where(f => !shouldFilter || nativeFileGuids.Contains(f.Guid)).ToList();
    var files = uploadPlugin.UploadModel().Files.Where(f => !shouldFilter || nativeFileGuids.Contains(f.NativeFileGuid)).ToList();

    // Throws if two upload files share a NativeFileGuid.
    var boxDataByFileGuid = files.ToDictionary(
      (file) => file.NativeFileGuid,
      (file) => file.BoxData);
    var entriesByFolder = this.GetFolderEntriesByFolder(files);

    var preprocessorData = new FileMappingBundle();
    preprocessorData.SetDocuments(bim);
    preprocessorData.SetAttachments(drawings);
    preprocessorData.SetRevisions(uploadPlugin.UploadModel().GetRows());
    preprocessorData.SetComments(uploadPlugin.UploadModel().GetChanges());
    preprocessorData.SetBoxSource(uploadPlugin.UploadModel().GetFolderTree());
    preprocessorData.SetFolders(uploadPlugin.UploadModel().GetFolders());
    preprocessorData.SetSession(uploadPlugin.UploadModel().GetState());
    preprocessorData.SetWorkspace(uploadPlugin.UploadModel().GetChangeTracker());
    preprocessorData.SetBoxDataByName(boxDataByFileGuid);
    preprocessorData.SetBoxesByProject(entriesByFolder);

    return preprocessorData;
  }

  private Dictionary<Identifier2, List<ICalbedexUser>> GetFolderEntriesByFolder(IEnumerable<PluginWeb_File> files)
  {
    var entriesByFolder = new Dictionary<Identifier2, List<ICalbedexUser>>();
    foreach (var file in files)
    {
      // Null files and files without BoxData are logged and skipped, so they get no folder
      // entries.
      if (file?.BoxData == null)
      {
        FileLogger.Debug(StringTable.Get(1874097631) + file?.NativeCadName + StringTable.Get(1874097565), null);
        continue;
      }

      Identifier2? folderId = (Identifier2?)(long?)file.BoxData.FolderId;
      if (!folderId.HasValue)
      {
        continue;
      }

      long folderIdLong = (long)folderId.Value;
      // Skips the -1 placeholder and fetches each distinct folder only once, even when several
      // files share it.
      if (folderIdLong != -1L && !entriesByFolder.ContainsKey(folderId.Value))
      {
        entriesByFolder[folderId.Value] = this.FetchExistingCalbedexFolderEntriesForCurrentBoxBranch(folderIdLong).Cast<ICalbedexUser>().ToList();
      }
    }

    return entriesByFolder;
  }
}
