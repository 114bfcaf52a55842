/*
 * Acts as the shared base for a web-view upload plugin. It owns the current upload session, the
 * import result loaded from the file store, and the plugin context that carries messages to the
 * web client. ShouldLoad runs the load path: it checks access, loads the import result, runs
 * building selection, initialises a candidate session and checks the model, and only then stores
 * that session. GetUploadComponentInfo then builds the layout and file list for the client.
 * StartExport validates a selection and raises the completion event, while most other public
 * methods answer client requests or change file and column state and push the change back.
 * GetConfiguration must run before any Send* call, because those calls target the context it
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC.Commands;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.ClientServices;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;
using FluentValidation.Results;

/// <summary>
/// Subclasses supply CreatePluginContext and can override the virtual hooks (session factory, model
/// and file checks, layout settings, item picking, per-file callbacks) that the load, export and
/// property paths call.
/// </summary>
internal abstract class UploadPluginBase : WebViewPluginBase
{
    #region Fields
    /// <summary>
    /// Holds the result of ImportResult.Load in ShouldLoad. It stays null until that step runs, yet
    /// validation, upload, component info and property details all read it.
    /// </summary>
    private ImportResult _importResult;
    /// <summary>
    /// OnCreated first sets this to a fresh session. ShouldLoad and RefreshSelectedModel replace it
    /// only after a candidate session passes every check, so a failed attempt leaves the previous
    /// session in place.
    /// </summary>
    private UploadSession _uploadModel;
    /// <summary>
    /// Wraps the data provider given to the constructor; only the constructor assigns it.
    /// </summary>
    private StoreAdapter _fileStore;
    /// <summary>
    /// Assigned in OnInitialized with OnMessage as its callback.
    /// </summary>
    private MessageNotifier _messageRouter;
    /// <summary>
    /// Created in GetConfiguration. AddCommands appends this same instance, so it holds a value
    /// only after GetConfiguration has run.
    /// </summary>
    private UploadServiceCommands _uploadServiceCommands;
    /// <summary>
    /// The context returned by CreatePluginContext. Every Send* method targets it, and OnMessage
    /// and ReloadFiles fall back to it when the active context is not running.
    /// </summary>
    private IPluginContext _pluginContext;
    /// <summary>
    /// Builds the upload layout in GetUploadComponentInfo and looks up named buttons for
    /// TryRunCommand.
    /// </summary>
    protected readonly UploadLayoutBuilder layoutBuilder;
    /// <summary>
    /// Backing delegate for the export-completed notification. It is changed only through
    /// Subscribe/UnsubscribeCompleted and is invoked at the end of a successful StartExport.
    /// </summary>
    private EventHandler _exportCompleted;
    #endregion

    #region Abstract Methods
    /// <summary>
    /// Called from GetConfiguration; the returned context is kept in _pluginContext for later
    /// client calls.
    /// </summary>
    protected abstract IPluginContext CreatePluginContext();

    #endregion

    #region Protected Constructors
    /// <summary>
    /// The store adapter is created before the layout builder, and the guard then checks the
    /// adapter through its getter.
    /// </summary>
    protected UploadPluginBase(IDataProvider dataProvider)
    {
        SetFileStore(new StoreAdapter(dataProvider));
        layoutBuilder = new UploadLayoutBuilder();
        ArgumentGuard.RequireNotNull(FileStore(), StringTable.Get(1874076085), StringTable.Get(1874076065));
    }
    #endregion

    #region Public Methods
    public ImportResult GetImportResult() => _importResult;

    private void SetImportResult(ImportResult importResult) => _importResult = importResult;

    public UploadSession UploadModel() => _uploadModel;

    /// <summary>
    /// Used by ShouldLoad and RefreshSelectedModel once a new session has passed InitializeSession
    /// and CheckModel.
    /// </summary>
    internal void SetUploadModel(UploadSession uploadModel) => _uploadModel = uploadModel;

    public StoreAdapter FileStore() => _fileStore;

    private void SetFileStore(StoreAdapter fileStore) => _fileStore = fileStore;

    public MessageNotifier MessageRouter() => _messageRouter;

    private void SetMessageRouter(MessageNotifier messageRouter) => _messageRouter = messageRouter;

    /// <summary>
    /// Gives UploadModel a default session as soon as the plugin exists, before ShouldLoad builds
    /// the real one.
    /// </summary>
    protected override void OnCreated() => InitializeUploadSession();

    /// <summary>
    /// Resolves the upload client service for the given context from the command registry and runs
    /// the action against it. The Send* methods and OnMessage all go through this.
    /// </summary>
    private void CallUploadService(Action<UploadClientService> function, IPluginContext context) => GetCommandRegistry().UseService<UploadClientService>(context, function);

    private void CallBaseService(Action<BaseClientService> function, IPluginContext context) => GetCommandRegistry().UseService<BaseClientService>(context, function);

    /// <summary>
    /// Session factory used by OnCreated, ShouldLoad and RefreshSelectedModel, so a subclass can
    /// supply a derived session type everywhere.
    /// </summary>
    protected virtual UploadSession CreateUploadSession() => new UploadSession();

    /// <summary>
    /// Adds the handler without a lock. It reads the current delegate, builds the combined one, and
    /// swaps it in only if the field still holds what was read. If another thread changed the field
    /// in between, CompareExchange returns the newer value and the loop retries from that value.
    /// </summary>
    public void SubscribeCompleted(EventHandler eventHandler)
    {
        EventHandler handler = _exportCompleted;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = handler;
            EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, eventHandler);
            handler = Interlocked.CompareExchange(ref _exportCompleted, value, eventHandler2);
        } while (handler != eventHandler2);
    }

    /// <summary>
    /// Same retry loop as SubscribeCompleted, using Delegate.Remove. Removing a handler that was
    /// never added leaves the invocation list as it was.
    /// </summary>
    public void UnsubscribeCompleted(EventHandler eventHandler)
    {
        EventHandler handler = _exportCompleted;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = handler;
            EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, eventHandler);
            handler = Interlocked.CompareExchange(ref _exportCompleted, value, eventHandler2);
        } while (handler != eventHandler2);
    }

    /// <summary>
    /// Validates the files chosen for export and, on success, stores them as the session's
    /// selection and raises the completion event. Each failure path sends a FAILED export result to
    /// the client and returns without raising the event.
    /// </summary>
    internal void StartExport(List<string> selectedFileGuids, PluginWeb_UploadExportSettings exportSettings)
    {
        FileLogger.Debug(string.Format(StringTable.Get(1874075917), selectedFileGuids.Count));

        // The matches keep the order of UploadModel().Files, not the order of selectedFileGuids.
        List<PluginWeb_File> incomingFilesToExport = UploadModel().Files.Where(x => selectedFileGuids.Contains(x.NativeFileGuid)).ToList();

        // A mismatch covers unknown guids and duplicates. For example, selecting ["a","a"] when
        // the session holds one file "a" gives 2 selected against 1 found, so the export fails.
        if (selectedFileGuids.Count != incomingFilesToExport.Count)
        {
            HandleIncorrectFilesToExport(selectedFileGuids, incomingFilesToExport);
            return;
        }

        // Files with unresolved mappings trigger a batch export for the whole selection. The
        // unresolved files are then counted again, and any that remain fail the export with that
        // count in the message.
        if (incomingFilesToExport.Any(x => x.FileMappingState == FileMappingState.Unresolved))
        {
            RunBatchExport(selectedFileGuids);
            var unresolved = incomingFilesToExport.Count(x => x.FileMappingState == FileMappingState.Unresolved);

            if (unresolved > 0)
            {
                FileLogger.Error(string.Format(StringTable.Get(1874075865), unresolved));
                SendExportResult(ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.CreateFromIntB(unresolved), false, string.Empty));
                return;
            }
        }

        // ValidateSelection sends its own failure result, so this method only stops here.
        if (!ValidateSelection(incomingFilesToExport))
        {
            return;
        }

        exportSettings.HandleSettings();

        // The selection is stored before the event fires, so completion handlers see the new
        // SelectedFiles.
        UploadModel().SetSelectedFiles(incomingFilesToExport, exportSettings.LogMessage);
        _exportCompleted?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The null-conditional counts only affect the log line. The client always gets the same
    /// generic failure message.
    /// </summary>
    private void HandleIncorrectFilesToExport(List<string> selectedFileGuids, List<PluginWeb_File> filesFromPlugin)
    {
        FileLogger.Error(string.Format(StringTable.Get(1874075876), selectedFileGuids?.Count, filesFromPlugin?.Count));
        SendExportResult(ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.MessageTemplate035, false, string.Empty));
    }

    /// <summary>
    /// The direct cast throws InvalidCastException when the wrapped provider is not a T.
    /// </summary>
    protected T GetStoreAs<T>() where T : IDataProvider => (T)FileStore().GetProvider();

    /// <summary>
    /// Hook run as the last check in ValidateSelection; the default accepts any non-empty list that
    /// passed the earlier checks.
    /// </summary>
    protected virtual bool ValidateFiles(List<PluginWeb_File> filesToExport) => true;

    /// <summary>
    /// Checks run in a fixed order: non-empty list, per-file type validation, then rule validation
    /// (only when HasDuplicateFile is true), then the ValidateFiles hook. The first failing stage
    /// sends its result(s) to the client and returns false, and later stages are skipped.
    /// </summary>
    protected bool ValidateSelection(List<PluginWeb_File> filesToExport)
    {
        if (filesToExport == null || filesToExport.Count <= 0)
        {
            SendExportResult(ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.MessageTemplate037, false, string.Empty));
            return false;
        }

        // Runs the file validator over every file, giving one ValidationResult per file.
        List<ValidationResult> validationResultSupportedFileType = ValidatorExtensions.ValidateAll<PluginWeb_File>(new PluginWebFileValidator(), filesToExport);
        if (ValidatorExtensions.HasFailures(validationResultSupportedFileType))
        {
            // The overlay always starts with the generic template and collects the per-file texts
            // after it.
            List<MessageCatalog.IMessage> overlayMessages = new List<MessageCatalog.IMessage>
            {
                MessageCatalog.MessageTemplate035
            };

            foreach (var result in validationResultSupportedFileType)
            {
                string msgValue = string.Empty;
                // msgValue starts empty for each result. HandleValidationFailures fills it when it
                // strips a match out of a failure message, and returns the remaining texts keyed
                // by file guid.
                var dict = HandleValidationFailures(result, ref msgValue);

                // All per-file texts of one result are joined with the table separator into a
                // single message.
                MessageCatalog.FormattedMessage errorText = new MessageCatalog.FormattedMessage(string.Join(StringTable.Get(1874120541), dict.Values));

                // A result that yielded msgValue is sent at once as its own FAILED result,
                // carrying the per-file dictionary and the flag set to true. Otherwise its text
                // joins the overlay, unless ValidationMessages treats the text as affirmative.
                if (!string.IsNullOrEmpty(msgValue))
                {
                    SendExportResult(ExportResult2.CreateWithValues(ExportStatus.FAILED, errorText, dict, true, msgValue));
                }
                else if (!ValidationMessages.IsAffirmative(errorText.ToText()))
                {
                    overlayMessages.Add(errorText);
                }
            }

            // The combined overlay is sent after the loop, even if individual results were already
            // sent above. One failing selection can therefore produce several FAILED messages.
            SendExportResult(ExportResult2.CreateWithFlag(ExportStatus.FAILED,
                MessageCatalog.CreateFromMessagesList(overlayMessages), false, string.Empty));

            return false;
        }

        // Rule validation against the building is gated on HasDuplicateFile. When it returns
        // false, the selection goes straight to ValidateFiles.
        if (HasDuplicateFile(this))
        {
            // Each error message of every failing record becomes its own overlay line after the
            // MessageTemplate036 header.
            List<ValidationResult> validationResultFileAtDesiredCheckpointLevel = ValidateFilesAgainstRules(filesToExport);

            if (ValidatorExtensions.HasFailures(validationResultFileAtDesiredCheckpointLevel))
            {
                List<MessageCatalog.IMessage> overlayMessages = new List<MessageCatalog.IMessage>();
                overlayMessages.Add(MessageCatalog.MessageTemplate036);

                foreach (var fileCheckPointLevelResult in validationResultFileAtDesiredCheckpointLevel)
                {
                    foreach (var validationFailure in fileCheckPointLevelResult.Errors)
                    {
                        overlayMessages.Add(new MessageCatalog.FormattedMessage(validationFailure.ErrorMessage));
                    }
                }

                SendExportResult(
                    ExportResult2.CreateWithFlag(ExportStatus.FAILED,
                        MessageCatalog.CreateFromMessagesList(overlayMessages), false, string.Empty)
                    );

                return false;
            }
        }

        return ValidateFiles(filesToExport);
    }

    /// <summary>
    /// Each failure message is passed through two extraction helpers. The first removes a match and
    /// writes it to msgValue; the second removes the first group and writes it to guid. Entries are
    /// keyed by that guid, so a later failure with the same guid overwrites an earlier one, and
    /// failures that yield no guid are left out.
    /// </summary>
    private Dictionary<string, string> HandleValidationFailures(ValidationResult result, ref string msgValue)
    {
        string guid = string.Empty;

        Dictionary<string, string> dict = new Dictionary<string, string>();

        foreach (ValidationFailure validationFailure in result.Errors)
        {
            string errorMessage = AppUtilities.ExtractFirstGroupAndRemove(AppUtilities.ExtractAndRemoveMatch(validationFailure.ErrorMessage, ref msgValue), ref guid);

            if (!string.IsNullOrEmpty(guid))
            {
                dict[guid] = errorMessage;
            }
        }

        return dict;
    }

    /// <summary>
    /// Builds a matcher from the primary items of the upload model loaded against the current
    /// document. It keeps only the level records that FileExclusionHelper selects for these files
    /// and validates each of them. This needs a session; GetSession().GetToolbar() is dereferenced
    /// without a check.
    /// </summary>
    public virtual List<ValidationResult> ValidateFilesAgainstRules(List<PluginWeb_File> filesToExport)
    {
        PropertyMatcher matcher = new PropertyMatcher(ComparisonHelpers.LoadUploadModel(GetSession().GetToolbar().GetDocument(), UploadModel()).GetPrimaryItems());
        List<CopiedRecord> records = LevelMappingUploader.GetLevelRecords(UploadModel())
            .Where(x => FileExclusionHelper.ContainsExcludedFile(x, UploadModel(), GetImportResult(), filesToExport))
            .ToList();
        return ValidatorExtensions.ValidateAll<CopiedRecord>(matcher, records);
    }

    /// <summary>
    /// Returns an empty preview for an unknown guid and for ModelType.None. View and drawing files
    /// get the stored preview data; model and IFC files get an empty preview. Any other enum value
    /// throws.
    /// </summary>
    public PluginWeb_FilePreview GetFilePreview(string fileGuid)
    {
        PluginWeb_File file = UploadModel().FindFileByNativeGuid(fileGuid);
        var preview = new PluginWeb_FilePreview();

        if (file == null)
        {
            return preview;
        }

        switch (file.FileAssetType)
        {
            case ModelType.View:
            case ModelType.Drawing:
                return GetPreviewFromView(file);
            case ModelType.Model:
            case ModelType.IFC:
                return GetPreviewFromModel();
            case ModelType.None:
                return preview;
            default:
                break;
        }

        throw new ArgumentOutOfRangeException(string.Format(StringTable.Get(1874075808), file.FileAssetType, fileGuid));
    }

    /// <summary>
    /// Follows the same dispatch as GetFilePreview: an empty list for an unknown guid or
    /// ModelType.None, view properties for views and drawings, model properties for models and IFC,
    /// and an exception for any other value.
    /// </summary>
    public List<KeyValueStringString> GetFileDetails(string fileGuid)
    {
        FileLogger.Trace(StringTable.Get(1874075759) + fileGuid);

        PluginWeb_File file = UploadModel().FindFileByNativeGuid(fileGuid);
        if (file == null)
        {
            return new List<KeyValueStringString>();
        }

        FileLogger.Trace(StringTable.Get(1874075667) + file.FileName);

        switch (file.FileAssetType)
        {
            case ModelType.View:
            case ModelType.Drawing:
                return GetPropertiesView(file);
            case ModelType.Model:
            case ModelType.IFC:
                return GetPropertiesModel(file);
            case ModelType.None:
                return new List<KeyValueStringString>();
            default:
                break;
        }

        throw new ArgumentOutOfRangeException(string.Format(StringTable.Get(1874075808), file.FileAssetType, fileGuid));
    }

    /// <summary>
    /// Creates T through Activator with nonPublic set to true, so T may have a non-public
    /// parameterless constructor. error starts empty and is only filled when session validation
    /// fails. Every early return gives back an uninitialised T with its loaded flag false, and
    /// callers must check that flag.
    /// </summary>
    internal T PrepareUploadContext<T>(out MessageCatalog.FormattedMessage error) where T : UploadContext
    {
        T settings = (T)Activator.CreateInstance(typeof(T), true);

        error = new MessageCatalog.FormattedMessage(string.Empty);

        // The context counts as loaded only while an upload is running with at least one selected
        // file. For example, IsUploading is true but SelectedFiles is empty: the flag is false and
        // the context comes back at once.
        bool incrementalExport = UploadModel().IsUploading && UploadModel().SelectedFiles.Count > 0;

        settings.SetIsLoaded(incrementalExport);

        if (!incrementalExport)
        {
            return settings;
        }

        if (GetSession() == null)
        {
            FileLogger.Fatal(StringTable.Get(1874075649));
            settings.SetIsLoaded(false);
            return settings;
        }

        IDisplayOptions currentNode = null;
        // The node is only looked up and validated when the item state has a key. Without a key,
        // currentNode stays null and is passed to Initialize as null.
        if (GetItemState().Key.HasValue)
        {
            currentNode = GetSession().GetToolbar().GetProjectData().GetDisplayOptions(GetItemState().Key.Value);

            if (!new NodeLookup(GetItemState().Key ?? (Identifier2)0L).Validate(currentNode).IsValid)
            {
                FileLogger.Fatal(StringTable.Get(1874083814));
                settings.SetIsLoaded(false);
                return settings;
            }
        }

        // Building info is read from the target's second stamp and count, the same inputs
        // HasDuplicateFile uses.
        LayoutOptions buildingInfo = GetSession()?.GetToolbar().GetDocument().GetBuildingInfo(UploadModel().Target.SecondStamp, UploadModel().Target.GetCount());
        if (buildingInfo == null)
        {
            FileLogger.Fatal(StringTable.Get(1874083754));
            settings.SetIsLoaded(false);
            return settings;
        }

        // Validates the whole session. On failure, the rendered validation text is returned
        // through error, and logged when it is non-empty.
        var val = new ValidationRules2().Validate(UploadModel());
        if (!val.IsValid)
        {
            FileLogger.Fatal(StringTable.Get(1874083686));
            error = new MessageCatalog.FormattedMessage(ValidationMessages.ValidationResultToString(val));
            if (!error.IsEmpty())
            {
                FileLogger.Error(error.ToText());
            }
            settings.SetIsLoaded(false);
            return settings;
        }

        // Only reached when every check passed. The context then receives the session, host,
        // import result, building info and the optional node.
        settings.Initialize
        (
            UploadModel(),
            GetSession(),
            GetImportResult(),
            buildingInfo,
            currentNode
        );

        return settings;
    }

    /// <summary>
    /// Sealed, so each subclass's context goes through CreatePluginContext. The command list holds
    /// the shared web-view commands, whose resize behaviour closes by calling the registry's Start,
    /// then the session commands, then a new UploadServiceCommands bound to this plugin. That last
    /// instance is kept for AddCommands.
    /// </summary>
    protected sealed override PluginContext GetConfiguration()
    {
        PluginContext configuration = default;
        _pluginContext = CreatePluginContext();
        configuration.Context = _pluginContext;

        List<PluginCommands> commands = new List<PluginCommands>();
        commands.Add(new WebViewSharedCommands { WebViewSharedCommandsBehaviour = new ResizeBehaviour { CloseWindow = GetCommandRegistry().Start } });
        commands.Add(new SessionCommands());
        _uploadServiceCommands = new UploadServiceCommands(this);
        commands.Add(_uploadServiceCommands);
        configuration.Commands = commands;

        return configuration;
    }

    /// <summary>
    /// The message router forwards host messages to OnMessage, which passes them on to the web
    /// client.
    /// </summary>
    protected override void OnInitialized()
    {
        SetMessageRouter(new MessageNotifier(OnMessage));
    }

    /// <summary>
    /// Runs a layout button by name through ThreadHelper.Send. An unknown name is logged and
    /// returns false. Any exception raised while running the command shows an error box, is logged
    /// with the command name, and returns false instead of propagating.
    /// </summary>
    public bool TryRunCommand(string commandName, List<string> arguments)
    {
        PluginBase command = layoutBuilder.FindButton(commandName);
        if (command == null)
        {
            FileLogger.Error(StringTable.Get(1874083638) + commandName + StringTable.Get(1874083526));
            return false;
        }

        try
        {
            ThreadHelper.Send(() => command.Execute(this, arguments), null);
            return true;
        }
        catch (Exception ex)
        {
            MessageBoxCommandData okButton = new MessageBoxCommandData
            {
                ButtonType = MessageBoxButtonType.Ok,
                Text = MessageCatalog.MessageTemplate001.Render(),
                Callback = () => { }
            };
            MessageBoxService.ShowMessage(MessageCatalog.MessageTemplate038.Render(), MessageCatalog.MessageTemplate005.Render(), MessageBoxIconType2.Error, () => { }, new[] { okButton });
            FileLogger.Error(StringTable.Get(1874083471) + commandName, ex);
            return false;
        }
    }

    /// <summary>
    /// Replaces the session with a fresh one from the overridable factory.
    /// </summary>
    private void InitializeUploadSession() => SetUploadModel(CreateUploadSession());

    /// <summary>
    /// Gives the target a label and loads discipline rows from the current document using the
    /// import result. Validation, network, cancel and any other exceptions each show an error box
    /// with their own message and return false. InitializeSession treats false as a failed load.
    /// </summary>
    internal bool TryRunUpload(UploadSession session)
    {
        try
        {
            ConfigSnapshot target = session.Target;
            string label = session.Target.GetLabel();
            // Only null is replaced with a new GUID string; an empty label is kept as it is.
            if (label == null)
            {
                label = Guid.NewGuid().ToString();
            }
            target.SetLabel(label);

            ConfigSnapshot snapshot = session.Target;
            ArgumentGuard.RequireNotNull(snapshot, StringTable.Get(1874083415), StringTable.Get(1874083399));
            LoadDisciplines(session, snapshot, GetImportResult());
        }
        catch (XmlApiClientBase.ValidationException2 ex)
        {
            FileLogger.Error(MessageCatalog.MessageTemplate039.ToText(), ex);
            MessageBoxCommandData okButton = new MessageBoxCommandData
            {
                ButtonType = MessageBoxButtonType.Ok,
                Text = MessageCatalog.MessageTemplate001.Render(),
                Callback = () => { }
            };
            MessageBoxService.ShowMessage(MessageCatalog.MessageTemplate006.Render(), MessageCatalog.MessageTemplate039.ToText(), MessageBoxIconType2.Error, () => { }, new[] { okButton });
            return false;
        }
        catch (XmlApiClientBase.NetworkFault ex)
        {
            FileLogger.Error(MessageCatalog.MessageTemplate041.ToText(), ex);
            MessageBoxCommandData okButton = new MessageBoxCommandData
            {
                ButtonType = MessageBoxButtonType.Ok,
                Text = MessageCatalog.MessageTemplate001.Render(),
                Callback = () => { }
            };
            MessageBoxService.ShowMessage(MessageCatalog.MessageTemplate006.Render(), MessageCatalog.MessageTemplate041.ToText(), MessageBoxIconType2.Error, () => { }, new[] { okButton });
            return false;
        }
        catch (XmlApiClientBase.CancelError ex)
        {
            FileLogger.Error(MessageCatalog.MessageTemplate040.ToText(), ex);
            MessageBoxCommandData okButton = new MessageBoxCommandData
            {
                ButtonType = MessageBoxButtonType.Ok,
                Text = MessageCatalog.MessageTemplate001.Render(),
                Callback = () => { }
            };
            MessageBoxService.ShowMessage(MessageCatalog.MessageTemplate006.Render(), MessageCatalog.MessageTemplate040.ToText(), MessageBoxIconType2.Error, () => { }, new[] { okButton });
            return false;
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.Get(1874083329), ex);
            MessageBoxCommandData okButton = new MessageBoxCommandData
            {
                ButtonType = MessageBoxButtonType.Ok,
                Text = MessageCatalog.MessageTemplate001.Render(),
                Callback = () => { }
            };
            MessageBoxService.ShowMessage(MessageCatalog.MessageTemplate006.Render(), MessageCatalog.MessageTemplate007.ToText(), MessageBoxIconType2.Error, () => { }, new[] { okButton });
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds what the web client needs to show the upload dialog. It shows any import failures,
    /// reloads the files, builds the custom properties and the layout, adds folders, and applies
    /// the property values. Unlike TryRunUpload, errors here are reported through an error overlay
    /// in the client, and the method returns null.
    /// </summary>
    internal PluginWeb_UploadComponentInfo GetUploadComponentInfo()
    {
        FileLogger.Debug(StringTable.Get(1874083269));
        PluginWeb_UploadComponentInfo componentInfo = new PluginWeb_UploadComponentInfo();

        try
        {
            // Throws when ShouldLoad has not loaded an import result; the generic catch below then
            // reports it.
            ArgumentGuard.RequireNotNull(GetImportResult(), StringTable.Get(1874083224), StringTable.Get(1874083203));

            if (GetImportResult().GetFailures().Any())
            {
                ShowValidationFailures(GetImportResult().GetFailures());
            }

            // The session's files must be reloaded before the custom properties and layout are
            // built from them.
            AppUtilities.TimedInvoke(() => ReloadFilesFromImport(), StringTable.Get(1874083196));
            FileLogger.Debug(StringTable.Get(1874083170));

            ItemContainer layoutSettings = CreateLayoutSettings();
            // The properties are built before the layout because the layout builder receives them.
            // Their values are applied to the files only after the layout is in place.
            List<BoxProperty> properties = UploadModel().BuildCustomProperties(layoutSettings, UploadModel().GetFolderTree(), FileStore());
            UploadModel().DisableModelPreview();

            PluginWeb_UploadLayout layout = layoutBuilder.BuildLayout(this, properties);
            UploadModel().ApplyLayout(layout);

            // The folder tree is fetched from the host only when the store reports that it has
            // folders.
            if (StoreProvider.HasFolders())
            {
                UploadModel().SetFolders(GetFolderTree());
            }

            FileLogger.Debug(StringTable.Get(1874083078));
            AppUtilities.TimedInvoke(() => UploadModel().ApplyCustomProperties(this, properties), StringTable.Get(1874083038));

            componentInfo.Layout = layout;
            componentInfo.UploadFiles = UploadModel().Files;
            // The client gets the layout, the full file list and the names recorded as pending
            // from the last upload.
            componentInfo.LastUploadedFiles = UploadModel().PendingNames;

            FileLogger.Debug(StringTable.Get(1874083070));
            return componentInfo;
        }
        catch (XmlApiClientBase.ValidationException2 ex)
        {
            FileLogger.Error(MessageCatalog.MessageTemplate039.ToText(), ex);
            SendErrorOverlay(new PluginWeb_ErrorOverlayParams(MessageCatalog.MessageTemplate039.ToText(), StringTable.Get(1874082964), false));
            return null;
        }
        catch (XmlApiClientBase.NetworkFault ex)
        {
            FileLogger.Error(MessageCatalog.MessageTemplate041.ToText(), ex);
            SendErrorOverlay(new PluginWeb_ErrorOverlayParams(MessageCatalog.MessageTemplate041.ToText(), StringTable.Get(1874082964), false));
            return null;
        }
        catch (XmlApiClientBase.CancelError ex)
        {
            FileLogger.Error(MessageCatalog.MessageTemplate040.ToText(), ex);
            SendErrorOverlay(new PluginWeb_ErrorOverlayParams(MessageCatalog.MessageTemplate040.ToText(), StringTable.Get(1874082964), false));
            return null;
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.Get(1874083329), ex);
            SendErrorOverlay(new PluginWeb_ErrorOverlayParams(StringTable.Get(1874082994), StringTable.Get(1874082964), false));
            return null;
        }
    }

    /// <summary>
    /// Reads discipline rows for the snapshot's two stamps from the current toolbar document.
    /// </summary>
    private void LoadDisciplines(UploadSession session, ConfigSnapshot snapshot, ImportResult importResult)
    {
        session.LoadDisciplineRows(StoreProvider.GetCurrentToolbar().GetDocument(), snapshot.FirstStamp, snapshot.SecondStamp, importResult);
    }

    /// <summary>
    /// Default layout settings depend only on whether the store uses building selection.
    /// </summary>
    protected virtual ValidationRules CreateLayoutSettings() => new ValidationRules(StoreProvider.UsesBuildingSelection());

    /// <summary>
    /// Sends a host message to the client of whichever window is active. When the active context is
    /// not running, for example after a dialog has closed, the message goes to the main plugin
    /// context instead.
    /// </summary>
    protected override void OnMessage(string message, MessageNotifier.MessageKind kind, int level)
    {
        IPluginContext context = GetCommandRegistry().GetActiveContext();
        if (!GetCommandRegistry().IsRunning(context))
        {
            context = _pluginContext;
        }

        CallUploadService(pluginClient => pluginClient.SendMessage(message, kind, level), context);
    }

    /// <summary>
    /// Wraps the result in its web model and sends it to the main plugin context. This is used by
    /// every export validation failure.
    /// </summary>
    public void SendExportResult(ExportResult2 exportResult)
    {
        PluginWeb_ExportResult result = new PluginWeb_ExportResult(exportResult);
        CallUploadService(pluginClient => pluginClient.ExportProcessingInfoUI(result), _pluginContext);
    }

    public void RefreshFiles() => SendFilesUpdate(UploadModel().Files);

    /// <summary>
    /// Sends only the given files. ApplyFileChanges and UpdatePreviewSelection use this to push
    /// just the changed rows.
    /// </summary>
    public void SendFilesUpdate(List<PluginWeb_File> files)
    {
        CallUploadService(pluginClient => pluginClient.UpdateAngularWebFiles(files), _pluginContext);
    }

    public void SendWarningForFile(string fileGuid, string path, string message)
    {
        CallUploadService(pluginClient => pluginClient.AddWarningMsgForFile(fileGuid, path, message), _pluginContext);
    }

    public void SendErrorForFile(string fileGuid, string path, string message)
    {
        CallUploadService(pluginClient => pluginClient.AddErrorMsgForFile(fileGuid, path, message), _pluginContext);
    }

    public void SendErrorOverlay(PluginWeb_ErrorOverlayParams overlayParams)
    {
        CallUploadService(pluginClient => pluginClient.SendErrorOverlayParameters(overlayParams), _pluginContext);
    }

    /// <summary>
    /// Last gate before a session is stored in ShouldLoad and RefreshSelectedModel; the default
    /// accepts every session with an empty reason.
    /// </summary>
    protected virtual bool CheckModel(UploadSession session, out string reason)
    {
        reason = string.Empty;
        return true;
    }

    /// <summary>
    /// Decides whether the plugin opens. A host without write access or the upload module makes it
    /// return false without a message. An item with zero file size and an import with no records
    /// show an error box. Building selection, session initialisation and CheckModel must each
    /// succeed before the new session replaces the current one.
    /// </summary>
    protected sealed override bool ShouldLoad()
    {
        IViewHost host = GetSession();
        ArgumentGuard.RequireNotNull(host, StringTable.Get(1874121383), StringTable.Get(1874082895));

        if (!host.CanWrite() || !StoreProvider.HasModule(PluginFeature.Upload, true))
        {
            return false;
        }

        // A size of 0 stops the load with the default message box, before any import is read.
        if (GetItemState().FileSize == 0L)
        {
            FileLogger.Error(string.Format(StringTable.Get(1874082827), GetItemState()));
            MessageBoxService.ShowDefaultMessage();
            return false;
        }

        // The candidate session is only stored at the end, so any early return keeps the previous
        // session.
        UploadSession session = CreateUploadSession();

        // The setting obtained here stays in effect, and is disposed when the using block ends,
        // around the import, building selection and initialisation steps. SetSetting switches it
        // between stages; CheckModel runs after the block.
        using (MessageBoxService.GetService().GetSetting(MessageCatalog.CreateFromObject(CadSession.GetProgramType())))
        {
            SetImportResult(ImportResult.Load(FileStore()));

            if (GetImportResult().GetRecords().Count == 0)
            {
                MessageBoxCommandData okButton = new MessageBoxCommandData
                {
                    ButtonType = MessageBoxButtonType.Ok,
                    Text = MessageCatalog.MessageTemplate001.Render(),
                    Callback = () => { }
                };
                MessageBoxService.ShowMessage(MessageCatalog.MessageTemplate035.Render(), MessageCatalog.MessageTemplate054.Render(), MessageBoxIconType2.Error, () => { }, new[] { okButton });
                return false;
            }

            MessageBoxService.GetService().SetSetting(MessageCatalog.MessageTemplate029);
            // force is true, so building selection tries to sync the building before showing a
            // selection dialog.
            RunBuildingSelection(session, true);

            // A target still unset after building selection ends the load quietly.
            if (session.Target == null)
            {
                return false;
            }

            MessageBoxService.GetService().SetSetting(MessageCatalog.MessageTemplate030);

            if (!InitializeSession(session))
            {
                FileLogger.Error(StringTable.Get(1874082785));
                return false;
            }
        }

        if (!CheckModel(session, out string reason))
        {
            FileLogger.Info(StringTable.Get(1874082728) + reason);
            return false;
        }

        SetUploadModel(session);
        return true;
    }

    /// <summary>
    /// First throws InvalidOperationException when no item is active; InitializeSession catches
    /// that and fails the load.
    /// </summary>
    protected virtual LinkedPluginData PickFirstItem(List<LinkedPluginData> items, UploadConfiguration configuration)
    {
        return items.First(x => x.IsActive());
    }

    /// <summary>
    /// Order matters: the exporter is set up for the project, the upload loads the discipline rows,
    /// building selection is resolved when the store uses it, the snapshot is loaded, and the log
    /// is set up from the first active item. Any step returning false stops the chain. Exceptions
    /// are logged and shown with the default box, and the method returns false.
    /// </summary>
    private bool InitializeSession(UploadSession session)
    {
        try
        {
            // An item state without a key uses project id 0.
            Identifier2 projectId = GetItemState().Key ?? (Identifier2)0L;
            session.InitializeExporter(projectId);

            if (!TryRunUpload(session))
            {
                return false;
            }

            if (StoreProvider.UsesBuildingSelection())
            {
                IProjectDataSource dataSource = StoreProvider.GetCurrentToolbar().GetProjectData();
                // When the store uses building selection but has no building id, initialisation
                // fails without a message.
                if (!StoreProvider.GetBuildingId().HasValue)
                {
                    return false;
                }

                // Import rows are flagged true and import records false; in the locations, session
                // changes are flagged true and session rows false.
                IEnumerable<(string, string, bool)> items = GetImportResult().GetRows().Select(x => (x.Guid, x.Name, true))
                    .Concat(GetImportResult().GetRecords().Select(x => (x.Guid, x.Name, false)));
                IEnumerable<(long, string, bool)> locations = session.GetChanges().Select(x => (x.GetLength(), x.GetLocation(), true))
                    .Concat(session.GetRows().Select(x => (x.GetLength(), x.GetLocation(), false)));

                if (!session.TryBuildSelection(dataSource, session.Target.FirstStamp, items, locations))
                {
                    return false;
                }
            }

            if (!session.TryLoadSnapshot())
            {
                return false;
            }

            LinkedPluginData firstItem = PickFirstItem(GetImportResult().GetSections(), session.Disciplines);
            session.Log.Initialize(firstItem, GetImportResult(), session.Disciplines);
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.Get(1874082661), ex);
            MessageBoxService.ShowDefaultMessage();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds the upload service commands after the base commands; this relies on GetConfiguration
    /// having created them.
    /// </summary>
    public override void AddCommands(ref List<PluginCommands> listToAppendTo)
    {
        base.AddCommands(ref listToAppendTo);
        listToAppendTo.Add(_uploadServiceCommands);
    }

    /// <summary>
    /// Facility projects use the FM building command; all others use the building selector host.
    /// Both branches otherwise follow the same steps. When the selection UI is shown, its context
    /// is run and then registered inside a DisposableGuard scope, all within ThreadHelper.Send.
    /// </summary>
    private void RunBuildingSelection(UploadSession session, bool force)
    {
        ThreadHelper.Send(() =>
        {
            if (StoreProvider.IsFacilityProject())
            {
                FmBuildingCommand command = new FmBuildingCommand(this, session);
                // With force true, the dialog appears only if TrySyncBuilding fails. With force
                // false, the short-circuit skips the sync attempt and the dialog is always shown,
                // which is how RefreshSelectedModel asks the user again.
                if (!force || !command.TrySyncBuilding())
                {
                    RenderOptions options = command.GetRenderOptions();
                    ArgumentGuard.RequireNotNull(options, StringTable.Get(1874076193), string.Empty);
                    IPluginContext context = GetCommandRegistry().RunCommands<RenderOptions>(options);
                    using (new DisposableGuard())
                    {
                        GetCommandRegistry().RegisterContext(context);
                    }
                }
            }
            else
            {
                BuildingSelectorHost selector = new BuildingSelectorHost(this, session);
                if (!force || !selector.TrySyncBuilding())
                {
                    RenderOptions options = selector.GetRenderOptions();
                    ArgumentGuard.RequireNotNull(options, StringTable.Get(1874076193), string.Empty);
                    IPluginContext context = GetCommandRegistry().RunCommands<RenderOptions>(options);
                    using (new DisposableGuard())
                    {
                        GetCommandRegistry().RegisterContext(context);
                    }
                }
            }
        }, null);
    }

    /// <summary>
    /// Loads the mappings for the given guids into a file-mapping uploader over the current session
    /// and submits one request. Both steps run inside a DisposableGuard scope.
    /// </summary>
    public void RunBatchExport(List<string> fileGuids)
    {
        FileMappingUploader uploader = new FileMappingUploader(this, UploadModel(), new FileMappingResolver());
        using (new DisposableGuard())
        {
            uploader.LoadMappings(fileGuids);
            uploader.SubmitRequest();
        }
    }

    /// <summary>
    /// Picks the active context when it is running, otherwise the main plugin context, and asks the
    /// base client service on it to confirm the window close.
    /// </summary>
    public void ReloadFiles()
    {
        IPluginContext context = GetCommandRegistry().GetActiveContext();
        if (!GetCommandRegistry().IsRunning(context))
        {
            context = _pluginContext;
        }

        CallBaseService(client => client.ConfirmWindowClose(), context);
    }

    /// <summary>
    /// Lets the user choose a building again, without a forced sync. If the choice matches the
    /// current target's first stamp and count, nothing changes. Otherwise the new session goes
    /// through the same initialisation and model check as ShouldLoad, replaces the current one, and
    /// the client page is reloaded. If the current session has no target, the session ends instead.
    /// </summary>
    public void RefreshSelectedModel(List<string> fileGuids)
    {
        UploadSession session = CreateUploadSession();
        RunBuildingSelection(session, false);

        if (session.Target == null)
        {
            return;
        }

        if (UploadModel().Target != null)
        {
            // For example, current target (FirstStamp 12, count 3) and new target (12, 3) are
            // treated as the same building, so the method returns without reloading.
            if (UploadModel().Target.FirstStamp == session.Target?.FirstStamp
                && UploadModel().Target.GetCount() == session.Target?.GetCount())
            {
                return;
            }

            // Re-initialises the new session with its own target and folder name before the full
            // session setup.
            session.Initialize(session.Target, session.GetFolderName());

            if (!InitializeSession(session))
            {
                FileLogger.Error(StringTable.Get(1874082785));
                return;
            }

            if (!CheckModel(session, out string reason))
            {
                FileLogger.Info(StringTable.Get(1874082610) + reason);
                return;
            }

            SetUploadModel(session);
            CallUploadService(pluginClient => pluginClient.ReloadPage(), _pluginContext);
            return;
        }

        OnSessionEnding();
    }

    /// <summary>
    /// Shows the IFC export settings dialog through ThreadHelper.Send before returning the
    /// discipline source, so any source set by that dialog is included.
    /// </summary>
    internal string GetFilePathText()
    {
        ThreadHelper.Send(() => ShowIfcExportSettings(), null);
        return UploadModel().Disciplines.GetSource();
    }

    /// <summary>
    /// Builds the folder hierarchy from the project's tag records, grouped by parent id. Folders
    /// whose parent id is null form the top level.
    /// </summary>
    public List<PluginWeb_Folder> GetFolderTree()
    {
        ArgumentGuard.RequireNotNull(GetSession(), StringTable.Get(1874121383), StringTable.Get(1874082452));

        List<FolderRecord> folders = GetSession().GetToolbar().GetProjectData().GetTags();

        return GetFoldersFrom(folders.ToLookup(p => p.GetParentId()), null);
    }

    /// <summary>
    /// Returns the host's comment list for the given id; a missing session fails the guard.
    /// </summary>
    public List<Attachment> GetFoldersByParent(long fileId)
    {
        IViewHost host = GetSession();
        ArgumentGuard.RequireNotNull(host, StringTable.Get(1874121383), StringTable.Get(1874082452));

        return host.GetToolbar().GetProjectData().GetComments(fileId);
    }

    public virtual bool AllowsFileMerge() => false;
    public virtual PluginWeb_UploadSideBar CreateSideBar() => null;

    /// <summary>
    /// Recurses once per folder. ILookup returns an empty sequence for a key it lacks, so folders
    /// without children end the recursion. Parent links are expected to form a tree.
    /// </summary>
    private List<PluginWeb_Folder> GetFoldersFrom(ILookup<Identifier2?, FolderRecord> folders, Identifier2? parentId)
    {
        List<PluginWeb_Folder> webFolders = new List<PluginWeb_Folder>();
        IEnumerable<FolderRecord> foldersInside = folders[parentId];

        foreach (var folder in foldersInside)
        {
            var webFolder = PluginWeb_Folder.CreatePluginFolderFromBoxFolder(folder);
            webFolder.Children = GetFoldersFrom(folders, folder.GetId());
            webFolders.Add(webFolder);
        }

        return webFolders;
    }

    /// <summary>
    /// Single-file form of ApplyFileChanges.
    /// </summary>
    public bool AddFile(string nativeFileGuid, Identifier2 propertyId, object originalValues, bool isInternalCall)
    {
        return ApplyFileChanges(new List<string> { nativeFileGuid }, propertyId, originalValues, isInternalCall);
    }

    /// <summary>
    /// Applies one custom property value to the given files. Guids that are not found only cause a
    /// warning, and the files that were found are still processed. A file counts as updated only
    /// when TrySetValue accepts the value. The property's file validation afterwards is only logged
    /// and does not undo anything. Returns whether any file changed.
    /// </summary>
    public bool ApplyFileChanges(List<string> nativeFileGuids, Identifier2 propertyId, object originalValues, bool isInternalCall)
    {
        List<PluginWeb_File> list = UploadModel().Files.Where(x => nativeFileGuids.Contains(x.NativeFileGuid)).ToList();
        if (list.Count != nativeFileGuids.Count)
        {
            FileLogger.Warn(string.Format(StringTable.Get(1874082479), propertyId, string.Join(StringTable.Get(1874082313), nativeFileGuids)));
        }

        List<PluginWeb_File> pluginWebFileList = new List<PluginWeb_File>(nativeFileGuids.Count);
        BoxProperty mappingProperty = UploadModel().FindCustomProperty(x => (long)x.GetId() == (long)propertyId);

        if (mappingProperty != null)
        {
            list.ForEach(file =>
            {
                var fileLocationString = string.Empty;

                // fileLocationString is filled by TrySetValue and only used in the debug line when
                // the value is rejected.
                if (mappingProperty.TrySetValue(this, file, originalValues, ref fileLocationString))
                {
                    OnFileAdded(file, propertyId, originalValues);

                    pluginWebFileList.Add(file);
                    return;
                }

                FileLogger.Debug(string.Format(StringTable.Get(1874076101), mappingProperty.GetPropertyName(), file.NativeCadName, originalValues, fileLocationString));
            });

            if (!mappingProperty.ValidateFiles(this, pluginWebFileList))
            {
                FileLogger.Debug(string.Format(StringTable.Get(1874082305), mappingProperty.GetPropertyName(), string.Join(StringTable.Get(1874082313), list.Select(x => x.NativeCadName))));
            }
        }
        else
        {
            FileLogger.Warn(string.Format(StringTable.Get(1874082244), propertyId, originalValues));
        }

        // Internal calls get the return value but no client update, so a caller making several
        // internal changes can send one update itself.
        bool fileUpdated = pluginWebFileList.Count > 0;

        if (fileUpdated && !isInternalCall)
        {
            FileLogger.Info(string.Format(StringTable.Get(1874082217), propertyId, string.Join(StringTable.Get(1874082313), pluginWebFileList.Select(x => x.NativeCadName)), originalValues));
            SendFilesUpdate(pluginWebFileList);
        }

        return fileUpdated;
    }

    /// <summary>
    /// Returns null for null input and for any failure while querying the project's issue history.
    /// A missing item state or key uses project id 0.
    /// </summary>
    public ReportOptions ResolveSyncResult(List<ExportOptions> pluginIssues)
    {
        if (pluginIssues == null)
        {
            return null;
        }

        try
        {
            IProjectDataSource dataSource = GetSession().GetToolbar().GetProjectData();
            Identifier2 projectId = GetItemState()?.Key ?? (Identifier2)0L;

            return dataSource.GetIssueHistory(projectId, pluginIssues);
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.Get(1874082147), ex);
            return null;
        }
    }

    /// <summary>
    /// Sets the column's visibility to whether its property is currently available. The client is
    /// told only when that changes. A missing property or column is logged as a warning with no
    /// change.
    /// </summary>
    public void ToggleCustomColumn(Identifier2 id)
    {
        BoxProperty property = UploadModel().FindCustomProperty(x => (long)x.GetId() == (long)id);
        if (property != null)
        {
            PluginWeb_CustomColumn column = UploadModel().GetLayout().CustomColumns.Find(x => (long)x.PropertyDefinitionMasterId == (long)id);
            if (column != null)
            {
                bool isVisible = property.IsAvailable(this);
                if (column.IsVisible != isVisible)
                {
                    column.IsVisible = isVisible;
                    CallUploadService(pluginClient => pluginClient.UpdateColumnVisibility(id, isVisible), _pluginContext);
                    return;
                }

                FileLogger.Debug(StringTable.Get(1874082087) + property.GetPropertyName() + StringTable.Get(1874082043));
                return;
            }
        }

        FileLogger.Warn(string.Format(StringTable.Get(1874081936), id, property?.GetPropertyName()));
    }

    /// <summary>
    /// Does nothing when the column is missing or already in the requested state. When a column is
    /// being shown and its property needs a refresh, values for all files are recomputed and sent
    /// before the column becomes visible.
    /// </summary>
    public void SetCustomColumnVisibility(Identifier2 id, bool isVisible)
    {
        PluginWeb_CustomColumn column = UploadModel().GetLayout().CustomColumns.Find(x => (long)x.PropertyDefinitionMasterId == (long)id);
        if (column == null)
        {
            FileLogger.Debug(string.Format(StringTable.Get(1874081858), id));
            return;
        }

        if (column.IsVisible == isVisible)
        {
            FileLogger.Debug(string.Format(StringTable.Get(1874081834), id));
            return;
        }

        BoxProperty item = UploadModel().FindCustomProperty(x => (long)x.GetId() == (long)id);

        if (item != null && item.ShouldRefresh() && isVisible)
        {
            item.PrepareAndUpdateFiles(this, UploadModel().Files);
            SendFilesUpdate(UploadModel().Files);
        }

        column.IsVisible = isVisible;

        CallUploadService(pluginClient => pluginClient.UpdateColumnVisibility(id, isVisible), _pluginContext);

        FileLogger.Debug(string.Format(StringTable.Get(1874081682), id, isVisible));
    }

    /// <summary>
    /// Updates each matching column without sending anything, then sends one full file update and
    /// one visibility message. The message lists every id, including ids with no matching column.
    /// If no id matches any column, nothing is sent.
    /// </summary>
    public void SetColumnsVisibility(List<Identifier2> ids, bool isVisible)
    {
        var columns = UploadModel().GetLayout().CustomColumns.Where(x => ids.Contains(x.PropertyDefinitionMasterId)).ToList();
        if (!columns.Any())
        {
            FileLogger.Debug(string.Format(StringTable.Get(1874081699), ids.Count));
            return;
        }

        foreach (PluginWeb_CustomColumn column in columns)
        {
            SetSingleColumnVisibility(column, isVisible);
        }

        SendFilesUpdate(UploadModel().Files);
        CallUploadService(pluginClient => pluginClient.UpdateVisibilityForColumns(ids, isVisible), _pluginContext);
    }

    /// <summary>
    /// Batch form of SetCustomColumnVisibility that leaves the client notifications to
    /// SetColumnsVisibility.
    /// </summary>
    private void SetSingleColumnVisibility(PluginWeb_CustomColumn column, bool isVisible)
    {
        if (column.IsVisible == isVisible)
        {
            FileLogger.Debug(string.Format(StringTable.Get(1874081834), column.PropertyDefinitionMasterId));
            return;
        }

        column.IsVisible = isVisible;
        BoxProperty item = UploadModel().FindCustomProperty(x => (long)x.GetId() == (long)column.PropertyDefinitionMasterId);

        if (item != null && item.ShouldRefresh() && isVisible)
        {
            item.PrepareAndUpdateFiles(this, UploadModel().Files);
        }
        FileLogger.Debug(string.Format(StringTable.Get(1874081682), column.PropertyDefinitionMasterId, isVisible));
    }

    /// <summary>
    /// Recomputes the editable flag and reason for the given properties on every file that carries
    /// them. An empty id list returns before logging or sending; otherwise the full file list is
    /// sent unless suppressReload is set.
    /// </summary>
    public void SetPropertiesEditable(List<Identifier2> ids, bool suppressReload)
    {
        if (ids.Count <= 0)
        {
            return;
        }

        foreach (Identifier2 id in ids)
        {
            BoxProperty filemappingProperty = UploadModel().FindCustomProperty(x => (long)x.GetId() == (long)id);
            if (filemappingProperty == null)
            {
                // A missing property is skipped; later ids are still checked and the reload sent.
                continue;
            }
            foreach (PluginWeb_File file in UploadModel().Files)
            {
                PluginWeb_Property propertyFile = file.GetPropertyIfExists(id);
                if (propertyFile != null)
                {
                    string editableReason;
                    // CheckEditable returns the flag and gives the reason through its out
                    // parameter; both are stored on that file's property.
                    propertyFile.IsEditable = filemappingProperty.CheckEditable(this, file, out editableReason);
                    propertyFile.EditableReason = editableReason;
                }
            }
        }

        FileLogger.Debug(StringTable.Get(1874081544));

        if (!suppressReload)
        {
            SendFilesUpdate(UploadModel().Files);
        }
    }

    /// <summary>
    /// Resets values only for negative property ids. For example, ids [-3, 7]: 7 is skipped and -3
    /// is reset on every file that has it. Unlike SetPropertiesEditable, an empty list still sends
    /// the file update when suppressReload is false.
    /// </summary>
    public void ResetPropertyValues(List<Identifier2> masterIds, bool suppressReload)
    {
        foreach (Identifier2 id in masterIds)
        {
            if ((long)id >= 0L)
            {
                continue;
            }

            BoxProperty filemappingProperty = UploadModel().FindCustomProperty(x => (long)x.GetId() == (long)id);
            if (filemappingProperty == null)
            {
                FileLogger.Trace(string.Format(StringTable.Get(1874081494), id));
                // As above, a missing property is skipped; later ids are still reset.
                continue;
            }

            foreach (PluginWeb_File file in UploadModel().Files)
            {
                PluginWeb_Property propertyFile = file.GetPropertyIfExists(id);
                if (propertyFile == null)
                {
                    FileLogger.Trace(string.Format(StringTable.Get(1874081435), file.NativeFileGuid, id));
                }
                else
                {
                    filemappingProperty.ResetValue(file, propertyFile);
                }
            }
        }

        FileLogger.Debug(StringTable.Get(1874081544));

        if (!suppressReload)
        {
            SendFilesUpdate(UploadModel().Files);
        }
    }

    /// <summary>
    /// Returns the property's display value for one file, or an empty string when the file or the
    /// property definition is not found.
    /// </summary>
    public string GetPropertyValueText(string fileGuid, Identifier2 propertyMasterId)
    {
        PluginWeb_File file = UploadModel().FindFileByNativeGuid(fileGuid);
        if (file == null)
        {
            FileLogger.Trace(StringTable.Get(1874081456) + fileGuid);
            return string.Empty;
        }

        BoxProperty filemappingProperty = UploadModel().FindCustomProperty(x => (long)x.GetId() == (long)propertyMasterId);
        if (filemappingProperty == null)
        {
            FileLogger.Trace(string.Format(StringTable.Get(1874081435), fileGuid, propertyMasterId));
            return string.Empty;
        }

        return filemappingProperty.GetDisplayValue(file);
    }

    /// <summary>
    /// Returns one entry per property on the file, in the file's own property order. The value
    /// comes from the matching custom property when one is defined; otherwise it is the stored
    /// text, or empty.
    /// </summary>
    public List<KeyValueRpc_IdString> GetFilePropertyValues(string fileGuid)
    {
        List<KeyValueRpc_IdString> result = new List<KeyValueRpc_IdString>();

        PluginWeb_File file = UploadModel().FindFileByNativeGuid(fileGuid);
        if (file == null)
        {
            FileLogger.Trace(StringTable.Get(1874081367) + fileGuid);
            return result;
        }

        file.Properties.Select(x => x.PropertyDefinitionMasterID).ToList().ForEach(propertyMasterId =>
        {
            BoxProperty filemappingProperty = UploadModel().FindCustomProperty(x => (long)x.GetId() == (long)propertyMasterId);

            string value = string.Empty;

            if (filemappingProperty != null)
            {
                value = filemappingProperty.GetDisplayValue(file);
            }
            else
            {
                value = file.GetPropertyIfExists(propertyMasterId)?.TextValue ?? string.Empty;
            }

            result.Add(new KeyValueRpc_IdString(propertyMasterId, value));
        });

        return result;
    }

    /// <summary>
    /// View and drawing previews come straight from the file store, keyed by the native guid.
    /// </summary>
    private PluginWeb_FilePreview GetPreviewFromView(PluginWeb_File file)
    {
        PluginWeb_FilePreview preview = new PluginWeb_FilePreview
        {
            Data = FileStore().GetPreview(file.NativeFileGuid)
        };
        return preview;
    }
    private PluginWeb_FilePreview GetPreviewFromModel()
    {
        return new PluginWeb_FilePreview();
    }

    /// <summary>
    /// Adds the store category to the common details only when it is not blank.
    /// </summary>
    private List<KeyValueStringString> GetPropertiesView(PluginWeb_File file)
    {
        FileLogger.Trace(StringTable.Get(1874081390) + file.FileName);

        List<KeyValueStringString> keyValues = GetCommonKeyValues(file);

        FileLogger.Trace(StringTable.Get(1874081338) + file.FileName);
        FileLogger.Trace(StringTable.Get(1874081224) + file.NativeFileGuid);
        string category = FileStore().GetCategory(file.NativeFileGuid);

        if (!string.IsNullOrWhiteSpace(category))
        {
            FileLogger.Trace(StringTable.Get(1874081180) + category);
            keyValues.Add(new KeyValueStringString(MessageCatalog.MessageTemplate063.Render(), category));
        }

        FileLogger.Trace(string.Format(StringTable.Get(1874081159), keyValues.Count));

        return keyValues;
    }

    /// <summary>
    /// Starts from the common details and adds, in order: the room count when above zero, the IFC
    /// model configuration when present, and the space count from the session log when there is a
    /// log.
    /// </summary>
    private List<KeyValueStringString> GetPropertiesModel(PluginWeb_File file)
    {
        int numRooms;
        List<KeyValueStringString> keyValues = GetCommonKeyValues(file);

        // Value holds the room count and the boolean part holds the export flag, as
        // UpdatePreviewSelection shows when it rebuilds this pair.
        if (file.RoomsExport.Value > 0)
        {
            keyValues.Add(new KeyValueStringString(MessageCatalog.MessageTemplate064.Render(), (numRooms = file.RoomsExport.Value).ToString()));
        }

        if (file.FileAssetType == ModelType.IFC)
        {
            var value = file.Properties.Find(x => (long)x.PropertyDefinitionMasterID == Identifier2.IfcModelConfig);
            if (value != null)
            {
                keyValues.Add(new KeyValueStringString(StringTable.Get(1874081112), value.TextValue));
            }
        }

        if (UploadModel() != null && UploadModel().Log != null)
        {
            // Space info is refreshed before it is counted, so the count reflects the current
            // files.
            UploadModel().Log.UpdateSpaceInfoForFiles();

            KeyValueStringString noRooms = new KeyValueStringString(MessageCatalog.MessageTemplate116.Render(), UploadModel().Log.GetCountOfSpaces());
            keyValues.Add(noRooms);
        }

        return keyValues;
    }

    /// <summary>
    /// Always returns three entries: CAD name, last upload (empty when blank) and version. The
    /// version is null when the item state has no key.
    /// </summary>
    private List<KeyValueStringString> GetCommonKeyValues(PluginWeb_File file)
    {
        var keyvalues = new List<KeyValueStringString>()
        {
            new KeyValueStringString(MessageCatalog.MessageTemplate062.Render(), file.NativeCadName),
            new KeyValueStringString(MessageCatalog.MessageTemplate061.Render(), string.IsNullOrWhiteSpace(file.LastUpload) ? string.Empty : file.LastUpload),
            new KeyValueStringString(MessageCatalog.MessageTemplate060.Render(), GetItemState().Key.HasValue ? file.BoxData.Version : null)
        };

        return keyvalues;
    }

    /// <summary>
    /// Replaces the preview selection with the same Id on the file and sends only that file to the
    /// client. An unknown file or selection id is logged as a warning and changes nothing.
    /// </summary>
    public void UpdatePreviewSelection(string fileGuid, PluginWeb_PreviewSelection previewSelection)
    {
        var fileToCheck = UploadModel().Files.FirstOrDefault(x => x.NativeFileGuid == fileGuid);

        if (fileToCheck is null)
        {
            FileLogger.Warn(string.Format(StringTable.Get(1874081092), fileGuid, previewSelection.Id));
            return;
        }

        int index = fileToCheck.PreviewSelections.FindIndex(item => item.Id == previewSelection.Id);

        if (index < 0)
        {
            FileLogger.Warn(string.Format(StringTable.Get(1874081084), fileGuid, previewSelection.Id));
            return;
        }

        fileToCheck.PreviewSelections[index] = previewSelection;

        if (previewSelection.Id == PreviewSelectionId.RoomExport)
        {
            // Room export keeps its count and takes its on/off flag from the new selection.
            fileToCheck.RoomsExport = new KeyValueBooleanNumber(previewSelection.Selected, fileToCheck.RoomsExport.Value);
        }

        SendFilesUpdate(new List<PluginWeb_File> { fileToCheck });
    }

    /// <summary>
    /// Called by ApplyFileChanges for each file that accepted a value, before the file is added to
    /// the update list.
    /// </summary>
    public virtual void OnFileAdded(PluginWeb_File file, Identifier2 propertyId, object originalValues)
    {
    }

    public virtual void OnFileUpdated(PluginWeb_File file) { }

    /// <summary>
    /// An empty list shows nothing. Otherwise one warning dialog lists each non-empty failure
    /// message, with the table separator around the header and after each message. Failures with an
    /// empty message are skipped. The dialog is 680 high and is shown through
    /// ValidationMessages.FlushLog.
    /// </summary>
    private static void ShowValidationFailures(List<Tuple<ValidationFailure, ProjectInfo>> failures)
    {
        if (failures.Count <= 0)
        {
            return;
        }

        DialogOptions option = default;
        option.SetText(MessageCatalog.MessageTemplate083.Render());
        option.SetButtonSet(MessageBoxIconType2.Warning);

        StringBuilder failureText = new StringBuilder();
        string header = MessageCatalog.MessageTemplate084.Render();
        failureText.Append(StringTable.Get(1874120541) + header + StringTable.Get(1874120541));

        foreach (var failure in failures)
        {
            ValidationFailure validationFailure = failure.Item1;

            if (!string.IsNullOrEmpty(validationFailure.ErrorMessage))
            {
                string errorOnFile = validationFailure.ErrorMessage + StringTable.Get(1874120541);
                failureText.Append(errorOnFile);
            }
        }

        option.SetDescription(failureText.ToString());
        option.SetHeight(680);
        ValidationMessages.FlushLog(option);
    }

    public virtual void OnUploadStarting() { }

    public static bool HasDuplicateFile(UploadPluginBase app)
    {
        // Uses the same target stamp and count that PrepareUploadContext passes to
        // GetBuildingInfo.
        long secondStamp = app.UploadModel().Target.SecondStamp;
        long count = app.UploadModel().Target.GetCount();

        // Throws if the session, target or building info is null; the result is whether the building's
        // limits allow levels.
        return app.GetSession().GetToolbar().GetDocument().GetBuildingInfo(secondStamp, count).GetLevelsAllowed();
    }

    /// <summary>
    /// Rebuilds the session's files from the import result for the current target and folder tree;
    /// GetUploadComponentInfo times this call.
    /// </summary>
    private void ReloadFilesFromImport()
    {
        UploadModel().ReloadFiles(GetImportResult(), UploadModel().Target, UploadModel().GetFolderTree());
    }

    /// <summary>
    /// Runs the IFC upload settings UI as a command context and registers it. GetFilePathText calls
    /// this through ThreadHelper.Send.
    /// </summary>
    private void ShowIfcExportSettings()
    {
        IfcUploadController controller = new IfcUploadController(this);
        RenderOptions options = controller.GetRenderOptions();
        IPluginContext context = GetCommandRegistry().RunCommands<RenderOptions>(options);
        GetCommandRegistry().RegisterContext(context);
    }
    #endregion
}
