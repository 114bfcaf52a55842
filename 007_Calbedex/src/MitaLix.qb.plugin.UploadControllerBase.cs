/*
 * Drives an upload dialog for a CAD plugin: PrepareWindow loads the upload model from the data
 * provider, has the user pick a building, prepares a fresh UploadController and, only once every
 * step succeeds, installs it as the current session. Later requests from the web client read and
 * change that session's file list (details, previews, property values, column visibility, export
 * start) and push results back through InvokeUploadClient. The shared state is the upload model,
 * the current controller and the root client session. The root session is only assigned in
 * GetConfig, so pushes to the client depend on that having run first. Export validation runs in
 * stages, and each failing stage reports through ShowExportResult and stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC.Commands;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.ClientServices;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands;
using FluentValidation.Results;
using ButtonType = TalbeZa.Core.SharedCommands.MessageBoxCommands.ButtonType;
using FileMappingState = Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState;
using MessageBoxButton2 = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButton2;
using MessageBoxButtons = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons;

/// <summary>
/// Subclasses supply the root client scope and may override the controller factory, the pipeline,
/// sheet choice, the preparation hook and the validation hook; the rest of the flow is fixed here.
/// </summary>
internal abstract class UploadControllerBase : PluginBase
{
	/// <summary>
	/// Set only in PrepareWindow from the data provider; many lookups, validation and layout
	/// building read it afterwards.
	/// </summary>
	private ExportReport2 _uploadModel;
	/// <summary>
	/// Current controller; a default one is installed on initialization and is then replaced by
	/// PrepareWindow or SyncFromSession, but only after their preparation succeeds.
	/// </summary>
	private UploadController _session;
	private ServiceAccessor _context;
	private MessageNotifier _bridge;
	private UploadServiceCommands _uploadServiceCommands;
	/// <summary>
	/// Root client scope created in GetConfig; used as the target for most client pushes and as the
	/// fallback when a factory session is not attached.
	/// </summary>
	private IClientSession _rootSession;
	/// <summary>
	/// Supplies button providers for InvokeCommand and builds the upload layout in
	/// BuildUploadComponentInfo.
	/// </summary>
	protected readonly ServiceRegistry services;

	/// <summary>
	/// Raised by StartExport only after every check passed and the pending files were stored on the
	/// session.
	/// </summary>
	private event EventHandler Completed;

	protected abstract IClientSession CreateRootScope();

	/// <summary>
	/// The provider is wrapped in a ServiceAccessor before anything else, since GetDataProvider and
	/// the preview and detail lookups all go through that context.
	/// </summary>
	protected UploadControllerBase(IDataProvider dataProvider)
	{
		SetContext(new ServiceAccessor(dataProvider));
		services = new ServiceRegistry();
		ArgumentGuards.ThrowIfNull(GetContext(), ResourceStringLoader.LookupString(1372575652),
			ResourceStringLoader.LookupString(1372575640));
	}

	public ExportReport2 GetUploadModel()
	{
		return _uploadModel;
	}

	private void SetUploadModel(ExportReport2 uploadModel)
	{
		_uploadModel = uploadModel;
	}

	public UploadController GetSession2()
	{
		return _session;
	}

	internal void SetSession(UploadController session)
	{
		_session = session;
	}

	public ServiceAccessor GetContext()
	{
		return _context;
	}

	private void SetContext(ServiceAccessor context)
	{
		_context = context;
	}

	public MessageNotifier GetBridge()
	{
		return _bridge;
	}

	private void SetBridge(MessageNotifier bridge)
	{
		_bridge = bridge;
	}

	/// <summary>
	/// Installing a default controller here keeps GetSession2 non-null before PrepareWindow builds
	/// the prepared one.
	/// </summary>
	protected override void OnInitialized()
	{
		InitializeSession();
	}

	/// <summary>
	/// Both invoke helpers route a call through the factory to the given client session; the only
	/// difference is the client service type.
	/// </summary>
	private void InvokeUploadClient(Action<UploadClientService> action, IClientSession session)
	{
		GetFactory().InvokeService(session, action);
	}

	private void InvokeBaseClient(Action<BaseClientService> action, IClientSession session)
	{
		GetFactory().InvokeService(session, action);
	}

	/// <summary>
	/// Called for the initial session, in PrepareWindow and in SyncFromSession, so an override
	/// shapes every controller this class prepares.
	/// </summary>
	protected virtual UploadController CreateUploadController()
	{
		return new UploadController();
	}

	public void AddCompletedHandler(EventHandler handler)
	{
		Completed += handler;
	}

	public void RemoveCompletedHandler(EventHandler handler)
	{
		Completed -= handler;
	}

	/// <summary>
	/// Matches the requested guids against all session files. A count mismatch stops the export:
	/// for example, 3 guids with only 2 matching files, or the same guid listed twice (2 entries, 1
	/// file), both report failure and return.
	/// </summary>
	internal void StartExport(List<string> fileGuids, PluginWeb_UploadExportSettings settings)
	{
		Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372575564), fileGuids.Count), null);
		List<PluginWeb_File> files = GetSession2().AllFiles
			.Where(file => fileGuids.Contains(file.NativeFileGuid))
			.ToList();
		if (fileGuids.Count != files.Count)
		{
			ReportMissingFiles(fileGuids, files);
			return;
		}

		// When any selected file is unresolved, a mapping pass runs over the whole selection
		// first, and only files that are still unresolved after it make the export fail.
		if (files.Any(file => file.FileMappingState == FileMappingState.Unresolved))
		{
			RunExport(fileGuids);
			// Counts again on the same file objects after the mapping run; a non-zero count (for
			// example 2) is logged and shown as a failure carrying that number.
			int unresolvedCount = files != null
				? files.Count(file => file.FileMappingState == FileMappingState.Unresolved)
				: 0;
			if (unresolvedCount > 0)
			{
				Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372575488), unresolvedCount), null);
				ShowExportResult(ExportReport.Build(ExportStatus.FAILED, MessageFactory.FromIntTwo(unresolvedCount), false,
					string.Empty));
				return;
			}
		}

		if (!ValidateExportFiles(files))
		{
			return;
		}

		// Settings are handled before the pending files are stored, and the settings' log message
		// goes along with them.
		settings.HandleSettings();
		GetSession2().SetPendingFiles(files, settings.LogMessage);
		Completed?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// Null-conditional counts keep the log line from throwing when either list is null; the user
	/// sees the generic upload-failed result.
	/// </summary>
	private void ReportMissingFiles(List<string> requestedGuids, List<PluginWeb_File> foundFiles)
	{
		Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372575451), requestedGuids?.Count, foundFiles?.Count), null);
		ShowExportResult(ExportReport.Build(ExportStatus.FAILED, MessageFactory.UploadFailed, false, string.Empty));
	}

	/// <summary>
	/// Casts whatever the context service returns; a T that does not match the provider's real type
	/// throws InvalidCastException.
	/// </summary>
	protected T GetDataProvider<T>() where T : IDataProvider
	{
		return (T)GetContext().GetService();
	}

	/// <summary>
	/// Last validation stage; it is reached only after the empty check, per-file validation and
	/// link validation have all passed.
	/// </summary>
	protected virtual bool OnValidateFiles(List<PluginWeb_File> files)
	{
		return true;
	}

	/// <summary>
	/// Stages run in order: empty selection, per-file validator, link rules (only when the site
	/// restrictions report mappings), then the subclass hook. The first failing stage shows its own
	/// result and returns false.
	/// </summary>
	protected bool ValidateExportFiles(List<PluginWeb_File> files)
	{
		if (files == null || files.Count <= 0)
		{
			ShowExportResult(ExportReport.Build(ExportStatus.FAILED, MessageFactory.NoFilesSelected, false, string.Empty));
			return false;
		}

		List<ValidationResult> results = ValidationExtensions2.ValidateEach(new UploadFileValidator(this), files);
		if (ValidationExtensions2.HasFailures(results))
		{
			// The combined message starts with the generic failure header; messages not tied to a
			// file are appended after it.
			var messages = new List<MessageFactory.IMessage> { MessageFactory.UploadFailed };
			foreach (ValidationResult result in results)
			{
				// Reset for each result so a guid found in one result does not carry over into the
				// next.
				string fileGuid = string.Empty;
				// A message with a file guid produces its own per-file result, including the keyed
				// error map. Otherwise the text joins the combined message unless
				// ValidationLogger.IsTrueValue accepts its display text.
				Dictionary<string, string> errors = CollectErrors(result, ref fileGuid);
				var message = new MessageFactory.FormattedMessage(
					string.Join(ResourceStringLoader.LookupString(1372535153), errors.Values), Array.Empty<object>());
				if (!string.IsNullOrEmpty(fileGuid))
				{
					ShowExportResult(ExportReport.Build(ExportStatus.FAILED, message, errors, true, fileGuid));
				}
				else if (!ValidationLogger.IsTrueValue(message.ToDisplayText()))
				{
					messages.Add(message);
				}
			}

			// Shown whenever the per-file validator failed, even if every failure went to a
			// per-file result; in that case only the header is in it.
			ShowExportResult(ExportReport.Build(ExportStatus.FAILED, MessageFactory.CompositeFromCollection(messages), false,
				string.Empty));
			return false;
		}

		// The link check costs a site-restrictions query, so it only runs when that query reports
		// mappings.
		if (HasPendingMappings(this))
		{
			List<ValidationResult> linkResults = GetValidationResults(files);
			if (ValidationExtensions2.HasFailures(linkResults))
			{
				// The header comes first, followed by one line per failure across all linked
				// items.
				var linkMessages = new List<MessageFactory.IMessage>();
				linkMessages.Add(MessageFactory.LinkValidationFailed);
				foreach (ValidationResult result in linkResults)
				{
					foreach (ValidationFailure failure in result.Errors)
					{
						linkMessages.Add(new MessageFactory.FormattedMessage(failure.ErrorMessage, Array.Empty<object>()));
					}
				}

				ShowExportResult(ExportReport.Build(ExportStatus.FAILED, MessageFactory.CompositeFromCollection(linkMessages),
					false, string.Empty));
				return false;
			}
		}

		return OnValidateFiles(files);
	}

	/// <summary>
	/// Each failure message has a file guid stripped out into fileGuid and then a key stripped out.
	/// The remaining text is stored under that key, a later failure with the same key overwrites an
	/// earlier one, and failures with an empty key are dropped.
	/// </summary>
	private Dictionary<string, string> CollectErrors(ValidationResult result, ref string fileGuid)
	{
		string key = string.Empty;
		var errors = new Dictionary<string, string>();
		foreach (ValidationFailure failure in result.Errors)
		{
			string text = AppUtilities.ExtractGroupAndRemove(AppUtilities.ExtractMatchAndRemove(failure.ErrorMessage, ref fileGuid),
				ref key);
			if (!string.IsNullOrEmpty(key))
			{
				errors[key] = text;
			}
		}

		return errors;
	}

	/// <summary>
	/// Link rules come from the upload result built for the view's API and the session. Only linked
	/// items that match one of the given files are validated, one result per item.
	/// </summary>
	public virtual List<ValidationResult> GetValidationResults(List<PluginWeb_File> files)
	{
		var rules = new ValidationRules(ReportHelpers.BuildUploadResult(GetSession().GetClient().GetApi(), GetSession2())
			.GetLinkRules());
		List<LinkedItem> links = LevelMappingSync.GetLinkedItems(GetSession2())
			.Where(link => CollectViewAssets.ContainsMatchingFile(link, GetSession2(), GetUploadModel(), files))
			.ToList();
		return ValidationExtensions2.ValidateEach(rules, links);
	}

	/// <summary>
	/// An unknown guid gives an empty preview. Views and drawings get preview data from the context
	/// by native guid, models and IFC files get an empty preview, and any other asset type throws.
	/// </summary>
	public PluginWeb_FilePreview GetFilePreview(string fileGuid)
	{
		PluginWeb_File file = GetSession2().FindFileByGuid(fileGuid);
		var preview = new PluginWeb_FilePreview();
		if (file == null)
		{
			return preview;
		}

		switch (file.FileAssetType)
		{
			case ViewFileType.View:
			case ViewFileType.Drawing:
				return CreateDrawingPreview(file);
			case ViewFileType.Model:
			case ViewFileType.IFC:
				return CreateModelPreview();
			case ViewFileType.None:
				return preview;
			default:
				throw new ArgumentOutOfRangeException(string.Format(ResourceStringLoader.LookupString(1372575391),
					file.FileAssetType, fileGuid));
		}
	}

	/// <summary>
	/// Same dispatch as GetFilePreview: an unknown guid or type None gives an empty list, and an
	/// unhandled asset type throws.
	/// </summary>
	public List<KeyValueStringString> GetFileDetails(string fileGuid)
	{
		Logger.LogTrace(ResourceStringLoader.LookupString(1372575342) + fileGuid, null);
		PluginWeb_File file = GetSession2().FindFileByGuid(fileGuid);
		if (file == null)
		{
			return new List<KeyValueStringString>();
		}

		Logger.LogTrace(ResourceStringLoader.LookupString(1372575306) + file.FileName, null);
		switch (file.FileAssetType)
		{
			case ViewFileType.View:
			case ViewFileType.Drawing:
				return GetDrawingDetails(file);
			case ViewFileType.Model:
			case ViewFileType.IFC:
				return GetModelDetails(file);
			case ViewFileType.None:
				return new List<KeyValueStringString>();
			default:
				throw new ArgumentOutOfRangeException(string.Format(ResourceStringLoader.LookupString(1372575391),
					file.FileAssetType, fileGuid));
		}
	}

	/// <summary>
	/// Creates T through its possibly non-public parameterless constructor and starts it checked
	/// only when the session has a pending upload with at least one file. Each later check that
	/// fails unchecks it and returns early, so callers always get a component, initialized only
	/// when all checks pass.
	/// </summary>
	internal T CreateComponent<T>(out MessageFactory.FormattedMessage message) where T : UploadItem
	{
		T component = (T)Activator.CreateInstance(typeof(T), true);
		message = new MessageFactory.FormattedMessage(string.Empty, Array.Empty<object>());
		bool canUpload = GetSession2().HasPendingUpload && GetSession2().PendingFiles.Count > 0;
		component.SetChecked(canUpload);
		if (!canUpload)
		{
			return component;
		}

		if (GetSession() == null)
		{
			Logger.LogFatal(ResourceStringLoader.LookupString(1372575288), null);
			component.SetChecked(false);
			return component;
		}

		// Stays null when the box feature is off and is passed that way to Initialize.
		IToggleSettings toggleSettings = null;
		if (GetProjectContext().IsBoxEnabled())
		{
			toggleSettings = GetSession().GetClient().GetRepository().GetToggleSettings(GetProjectContext().SiteId);
			EntityId? rootFolderId = GetProjectContext().RootFolderId;
			// A missing root folder id becomes the default EntityId before the filter rule is
			// checked against the toggle settings.
			if (!new LongFilterRule(rootFolderId.GetValueOrDefault()).Validate(toggleSettings).IsValid)
			{
				Logger.LogFatal(ResourceStringLoader.LookupString(1372572117), null);
				component.SetChecked(false);
				return component;
			}
		}

		// The size limits are looked up for the session's total byte count and offset; a null
		// result means no restrictions could be obtained, and the component is left unchecked.
		LayoutOptions range = GetSession()?.GetClient().GetApi()
			.GetSiteRestrictions(GetSession2().Session.BytesTotal, GetSession2().Session.GetOffset());
		if (range == null)
		{
			Logger.LogFatal(ResourceStringLoader.LookupString(1372572049), null);
			component.SetChecked(false);
			return component;
		}

		// Only this check fills the out message; all other failure paths leave it as the empty
		// message created at the top.
		ValidationResult validationResult = new ModelValidationRules().Validate(GetSession2());
		if (!validationResult.IsValid)
		{
			Logger.LogFatal(ResourceStringLoader.LookupString(1372571989), null);
			message = new MessageFactory.FormattedMessage(ValidationLogger.FormatResult(validationResult), Array.Empty<object>());
			if (!message.IsEmpty())
			{
				Logger.LogError(message.ToDisplayText(), null);
			}

			component.SetChecked(false);
			return component;
		}

		component.Initialize(GetSession2(), GetSession(), GetUploadModel(), range, toggleSettings);
		return component;
	}

	protected override void OnSessionEvent(OperationEventArgs e)
	{
		base.OnSessionEvent(e);
	}

	/// <summary>
	/// Sealed so the command set stays fixed. The root scope is created and stored here, and the
	/// upload command module is kept in a field so AddCommands registers the same instance.
	/// </summary>
	protected sealed override CommandBinding GetConfig()
	{
		var binding = default(CommandBinding);
		_rootSession = CreateRootScope();
		binding.Session = _rootSession;
		var commands = new List<CommandModule>();
		var sharedCommands = new WebViewSharedCommands();
		sharedCommands.WebViewSharedCommandsBehaviour = new WebProgressService();
		commands.Add(sharedCommands);
		commands.Add(new SessionCommands());
		_uploadServiceCommands = new UploadServiceCommands(this);
		commands.Add(_uploadServiceCommands);
		binding.Commands = commands;
		return binding;
	}

	/// <summary>
	/// The notifier calls back into OnNotification through ForwardNotification, so overrides of
	/// OnNotification receive every bridged message.
	/// </summary>
	protected override void InitializeNotifier()
	{
		SetBridge(new MessageNotifier(ForwardNotification));
	}

	/// <summary>
	/// Returns false when no provider is registered for the id. Otherwise the provider runs on the
	/// UI dispatcher, and an exception that reaches this frame shows an error dialog, is logged
	/// with the command id and returns false.
	/// </summary>
	public bool InvokeCommand(string commandId, List<string> arguments)
	{
		ICustomButtonProvider provider = services.FindButtonProvider(commandId);
		if (provider == null)
		{
			Logger.LogError(ResourceStringLoader.LookupString(1372571941) + commandId +
			                ResourceStringLoader.LookupString(1372571893), null);
			return false;
		}

		try
		{
			UiDispatcher.Invoke(() => provider.Execute(this, arguments), null);
			return true;
		}
		catch (Exception ex)
		{
			MessageBoxButton2 closeButton = CreateCloseButton();
			DialogServiceProxy.ShowMessage(MessageFactory.CommandFailed.ToLocalizedText(),
				MessageFactory.CommandFailedDetails.ToLocalizedText(), MessageBoxButtons.Error, () => { },
				new[] { closeButton });
			Logger.LogError(ResourceStringLoader.LookupString(1372571854) + commandId, ex);
			return false;
		}
	}

	/// <summary>
	/// The button's click handler is empty; it only gives the message box a primary action.
	/// </summary>
	private static MessageBoxButton2 CreateCloseButton()
	{
		return new MessageBoxButton2
		{
			Type = ButtonType.Primary,
			Text = MessageFactory.Current2.ToLocalizedText(),
			OnClick = () => { }
		};
	}

	private void InitializeSession()
	{
		SetSession(CreateUploadController());
	}

	/// <summary>
	/// Makes a single attempt to load view data. API, not-found, access and other exceptions each
	/// show their own error dialog and return false, and true means the view data loaded.
	/// </summary>
	internal bool RunUploadWithRetry(UploadController controller)
	{
		try
		{
			TransferState state = controller.Session;
			// An existing label is kept; a missing one is replaced with a new GUID string so the
			// transfer always carries a label.
			state.SetLabel(controller.Session.GetLabel() ?? Guid.NewGuid().ToString());
			TransferState session = controller.Session;
			ArgumentGuards.ThrowIfNull(session, ResourceStringLoader.LookupString(1372571782),
				ResourceStringLoader.LookupString(1372571766));
			LoadViewData(controller, session, GetUploadModel());
		}
		catch (Errors.ApiException ex)
		{
			Logger.LogError(MessageFactory.ApiError.ToDisplayText(), ex);
			MessageBoxButton2 closeButton = CreateCloseButton();
			DialogServiceProxy.ShowMessage(MessageFactory.ErrorTitle.ToLocalizedText(), MessageFactory.ApiError.ToDisplayText(),
				MessageBoxButtons.Error, () => { }, new[] { closeButton });
			return false;
		}
		catch (Errors.NotFoundFault ex)
		{
			Logger.LogError(MessageFactory.NotFoundError.ToDisplayText(), ex);
			MessageBoxButton2 closeButton = CreateCloseButton();
			DialogServiceProxy.ShowMessage(MessageFactory.ErrorTitle.ToLocalizedText(),
				MessageFactory.NotFoundError.ToDisplayText(), MessageBoxButtons.Error, () => { }, new[] { closeButton });
			return false;
		}
		catch (Errors.AccessFault ex)
		{
			Logger.LogError(MessageFactory.AccessDenied.ToDisplayText(), ex);
			MessageBoxButton2 closeButton = CreateCloseButton();
			DialogServiceProxy.ShowMessage(MessageFactory.ErrorTitle.ToLocalizedText(),
				MessageFactory.AccessDenied.ToDisplayText(), MessageBoxButtons.Error, () => { }, new[] { closeButton });
			return false;
		}
		catch (Exception ex)
		{
			Logger.LogError(ResourceStringLoader.LookupString(1372571704), ex);
			MessageBoxButton2 closeButton = CreateCloseButton();
			DialogServiceProxy.ShowMessage(MessageFactory.ErrorTitle.ToLocalizedText(),
				MessageFactory.UnexpectedError.ToDisplayText(), MessageBoxButtons.Error, () => { }, new[] { closeButton });
			return false;
		}

		return true;
	}

	/// <summary>
	/// The order matters: the model is guarded, warnings are shown, session files are loaded,
	/// custom property handlers are built, the layout is built and applied, folders are set when
	/// the folder picker is on, and then handlers are applied to files. Any exception shows an
	/// overlay and returns null.
	/// </summary>
	internal PluginWeb_UploadComponentInfo BuildUploadComponentInfo()
	{
		Logger.LogDebug(ResourceStringLoader.LookupString(1372572660), null);
		var info = new PluginWeb_UploadComponentInfo();
		try
		{
			ArgumentGuards.ThrowIfNull(GetUploadModel(), ResourceStringLoader.LookupString(1372572615),
				ResourceStringLoader.LookupString(1372572602));
			if (GetUploadModel().GetFailures().Any())
			{
				ShowModelWarnings(GetUploadModel().GetFailures());
			}

			// Files must be loaded before BuildCustomProperties, since the handlers are then
			// applied to those files.
			AppUtilities.MeasureAndLog(LoadSessionFiles, ResourceStringLoader.LookupString(1372572515));
			Logger.LogDebug(ResourceStringLoader.LookupString(1372572505), null);
			ItemListBase pipeline = CreatePipeline();
			List<PluginPropertyHandler> handlers =
				GetSession2().BuildCustomProperties(pipeline, GetSession2().GetFolderTree(), GetContext());
			GetSession2().DisableRoomPreview();
			PluginWeb_UploadLayout layout = services.BuildLayout(this, handlers);
			GetSession2().ApplyUploadLayout(layout);
			if (FeatureFlags.IsFolderPickerEnabled())
			{
				GetSession2().SetFolders(GetFolders());
			}

			Logger.LogDebug(ResourceStringLoader.LookupString(1372572469), null);
			// Applied after the layout exists, so handler columns already have layout entries.
			AppUtilities.MeasureAndLog(() => { GetSession2().ApplyCustomProperties(this, handlers); },
				ResourceStringLoader.LookupString(1372572445));
			info.Layout = layout;
			info.UploadFiles = GetSession2().AllFiles;
			info.LastUploadedFiles = GetSession2().ItemNames;
			Logger.LogDebug(ResourceStringLoader.LookupString(1372572413), null);
			return info;
		}
		catch (Errors.ApiException ex)
		{
			Logger.LogError(MessageFactory.ApiError.ToDisplayText(), ex);
			ShowErrorOverlay(new PluginWeb_ErrorOverlayParams(MessageFactory.ApiError.ToDisplayText(),
				ResourceStringLoader.LookupString(1372572363), false));
			return null;
		}
		catch (Errors.NotFoundFault ex)
		{
			Logger.LogError(MessageFactory.NotFoundError.ToDisplayText(), ex);
			ShowErrorOverlay(new PluginWeb_ErrorOverlayParams(MessageFactory.NotFoundError.ToDisplayText(),
				ResourceStringLoader.LookupString(1372572363), false));
			return null;
		}
		catch (Errors.AccessFault ex)
		{
			Logger.LogError(MessageFactory.AccessDenied.ToDisplayText(), ex);
			ShowErrorOverlay(new PluginWeb_ErrorOverlayParams(MessageFactory.AccessDenied.ToDisplayText(),
				ResourceStringLoader.LookupString(1372572363), false));
			return null;
		}
		catch (Exception ex)
		{
			Logger.LogError(ResourceStringLoader.LookupString(1372571704), ex);
			ShowErrorOverlay(new PluginWeb_ErrorOverlayParams(ResourceStringLoader.LookupString(1372572329),
				ResourceStringLoader.LookupString(1372572363), false));
			return null;
		}
	}

	/// <summary>
	/// Uses the client API from FeatureFlags, not the view's client, and passes the transfer's
	/// received and total byte counts.
	/// </summary>
	private void LoadViewData(UploadController controller, TransferState state, ExportReport2 uploadModel)
	{
		ICalbedexApi api = FeatureFlags.GetClient().GetApi();
		controller.BuildViewData(api, state.BytesReceived, state.BytesTotal, uploadModel);
	}

	/// <summary>
	/// The sync flag is read each time a pipeline is built.
	/// </summary>
	protected virtual StandardPipeline CreatePipeline()
	{
		return new StandardPipeline(FeatureFlags.IsSyncEnabled());
	}

	/// <summary>
	/// Prefers a session from the factory when it is attached to a window and otherwise falls back
	/// to the root scope.
	/// </summary>
	protected override void OnNotification(string message, MessageNotifier.NotificationLevel level, int progress)
	{
		IClientSession session = GetFactory().CreateSession();
		if (!GetFactory().IsAttached(session))
		{
			session = _rootSession;
		}

		InvokeUploadClient(client => client.SendMessage(message, level, progress), session);
	}

	/// <summary>
	/// Always targets the root scope, whatever window is active.
	/// </summary>
	public void ShowExportResult(ExportReport report)
	{
		var exportResult = new PluginWeb_ExportResult(report);
		InvokeUploadClient(client => client.ExportProcessingInfoUI(exportResult), _rootSession);
	}

	public void RefreshFiles()
	{
		NotifyFilesChanged(GetSession2().AllFiles);
	}

	public void NotifyFilesChanged(List<PluginWeb_File> files)
	{
		InvokeUploadClient(client => client.UpdateAngularWebFiles(files), _rootSession);
	}

	public void ShowWarningForFile(string fileGuid, string title, string message)
	{
		InvokeUploadClient(client => client.AddWarningMsgForFile(fileGuid, title, message), _rootSession);
	}

	public void ShowErrorForFile(string fileGuid, string title, string message)
	{
		InvokeUploadClient(client => client.AddErrorMsgForFile(fileGuid, title, message), _rootSession);
	}

	public void ShowErrorOverlay(PluginWeb_ErrorOverlayParams parameters)
	{
		InvokeUploadClient(client => client.SendErrorOverlayParameters(parameters), _rootSession);
	}

	/// <summary>
	/// Runs after the session is prepared but before it is installed; returning false keeps the
	/// previous controller, and the reason is logged.
	/// </summary>
	protected virtual bool TryPrepareUpload(UploadController controller, out string reason)
	{
		reason = string.Empty;
		return true;
	}

	/// <summary>
	/// Returns false early when the user is not logged in, the upload module is off, or the project
	/// id is 0. The model load, building choice and session preparation run under one progress
	/// scope. The new controller is installed only when all steps, including TryPrepareUpload,
	/// succeed.
	/// </summary>
	protected sealed override bool PrepareWindow()
	{
		IDocumentView view = GetSession();
		ArgumentGuards.ThrowIfNull(view, ResourceStringLoader.LookupString(1372529803),
			ResourceStringLoader.LookupString(1372572302));
		if (!view.IsLoggedIn() || !FeatureFlags.IsModuleEnabled(ModuleKind.Upload, true))
		{
			return false;
		}

		if (GetProjectContext().ProjectId == 0L)
		{
			Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372572210), GetProjectContext()), null);
			DialogServiceProxy.ShowDefaultMessage();
			return false;
		}

		UploadController controller = CreateUploadController();
		using (DialogServiceProxy.GetService().BeginProgress(MessageFactory.FromCadProgram(CadSessionState.GetCadProgram())))
		{
			SetUploadModel(ExportReport2.FromImportData(GetContext()));
			// A model with zero categories ends with an error dialog, since nothing could be
			// uploaded.
			if (GetUploadModel().GetCategories().Count == 0)
			{
				MessageBoxButton2 closeButton = CreateCloseButton();
				DialogServiceProxy.ShowMessage(MessageFactory.UploadFailed.ToLocalizedText(),
					MessageFactory.NoCategoriesFound.ToLocalizedText(), MessageBoxButtons.Error, () => { },
					new[] { closeButton });
				return false;
			}

			DialogServiceProxy.GetService().UpdateProgress(MessageFactory.LoadingProject);
			SelectBuilding(controller, true);
			// A null transfer after the picker means no building was chosen.
			if (controller.Session == null)
			{
				return false;
			}

			DialogServiceProxy.GetService().UpdateProgress(MessageFactory.PreparingUpload);
			if (!PrepareSession(controller))
			{
				Logger.LogError(ResourceStringLoader.LookupString(1372573144), null);
				return false;
			}
		}

		if (!TryPrepareUpload(controller, out string reason))
		{
			Logger.LogInfo(ResourceStringLoader.LookupString(1372573079) + reason, null);
			return false;
		}

		SetSession(controller);
		return true;
	}

	/// <summary>
	/// Returns the first empty sheet; the rule argument is not used here. When no sheet is empty,
	/// First throws InvalidOperationException, which PrepareSession catches and turns into a failed
	/// preparation.
	/// </summary>
	protected virtual PluginSettings3 PickFirstMatch(List<PluginSettings3> sheets, AssetRuleModel rule)
	{
		return sheets.First(sheet => sheet.IsEmpty());
	}

	/// <summary>
	/// Steps: set up the sync strategy for the root folder, load view data, push model and element
	/// tuples when sync is on, refresh the property cache, then apply the chosen sheet. Any step
	/// that fails returns false, and an exception shows the default message.
	/// </summary>
	private bool PrepareSession(UploadController controller)
	{
		try
		{
			EntityId rootFolderId = GetProjectContext().RootFolderId.GetValueOrDefault();
			controller.InitializeSyncStrategy(rootFolderId);
			if (!RunUploadWithRetry(controller))
			{
				return false;
			}

			if (FeatureFlags.IsSyncEnabled())
			{
				IProjectRepository repository = FeatureFlags.GetClient().GetRepository();
				// Sync without an organization id ends preparation with false.
				EntityId? organizationId = FeatureFlags.GetOrganizationId();
				if (!organizationId.HasValue)
				{
					return false;
				}

				// Items are flagged true and categories false; the same flag marks elements
				// against groups in the entries below.
				IEnumerable<(string, string, bool)> models = GetUploadModel().GetItems()
					.Select(item => (item.Guid, item.Name, true))
					.Concat(GetUploadModel().GetCategories().Select(model => (model.Guid, model.Name, false)));
				IEnumerable<(long, string, bool)> entries = controller.GetElements()
					.Select(element => (element.GetSize(), element.GetAuthor(), true))
					.Concat(controller.GetGroups().Select(group => (group.GetSize(), group.GetAuthor(), false)));
				if (!controller.ApplyTupleEntries(repository, controller.Session.BytesReceived, models, entries))
				{
					return false;
				}
			}

			if (!controller.RefreshPropertyCache())
			{
				return false;
			}

			PluginSettings3 settings = PickFirstMatch(GetUploadModel().GetSheets(), controller.Selection);
			controller.Configuration.Apply(settings, GetUploadModel(), controller.Selection);
		}
		catch (Exception ex)
		{
			Logger.LogError(ResourceStringLoader.LookupString(1372573012), ex);
			DialogServiceProxy.ShowDefaultMessage();
			return false;
		}

		return true;
	}

	/// <summary>
	/// Adds the module instance created in GetConfig after the base modules.
	/// </summary>
	public override void AddCommands(ref List<CommandModule> commands)
	{
		base.AddCommands(ref commands);
		commands.Add(_uploadServiceCommands);
	}

	/// <summary>
	/// Runs on the UI thread and uses the FM provider when that feature is on, otherwise the
	/// building list. With autoSelect it first tries to pick without a dialog and opens the modal
	/// picker only if that fails. The result is left on controller.Session for the caller to check.
	/// </summary>
	private void SelectBuilding(UploadController controller, bool autoSelect)
	{
		UiDispatcher.Invoke(() =>
		{
			if (FeatureFlags.IsFmEnabled())
			{
				var provider = new FmBuildingProvider(this, controller);
				if (!autoSelect || !provider.TryAutoSelect())
				{
					WebViewOptions options = provider.BuildPageOptions();
					ArgumentGuards.ThrowIfNull(options, ResourceStringLoader.LookupString(1372574744), string.Empty);
					IClientSession session = GetFactory().OpenWindow(options);
					using (new SuppressionScope())
					{
						GetFactory().ShowDialog(session);
					}
				}
			}
			else
			{
				var provider = new BuildingListProvider(this, controller);
				if (!autoSelect || !provider.TryAutoSelect())
				{
					WebViewOptions options = provider.CreateRequest();
					ArgumentGuards.ThrowIfNull(options, ResourceStringLoader.LookupString(1372574744), string.Empty);
					IClientSession session = GetFactory().OpenWindow(options);
					using (new SuppressionScope())
					{
						GetFactory().ShowDialog(session);
					}
				}
			}
		}, null);
	}

	/// <summary>
	/// The coordinator must receive the guids before the mapping is submitted; both steps run
	/// inside a suppression scope.
	/// </summary>
	public void RunExport(List<string> fileGuids)
	{
		var coordinator = new MappingCoordinator(this, GetSession2(), new FileMapper2());
		using (new SuppressionScope())
		{
			coordinator.SetSelectedGuids(fileGuids);
			coordinator.SubmitMapping();
		}
	}

	/// <summary>
	/// Chooses the target session the same way OnNotification does, then asks that client to
	/// confirm closing the window.
	/// </summary>
	public void SendClientRefresh()
	{
		IClientSession session = GetFactory().CreateSession();
		if (!GetFactory().IsAttached(session))
		{
			session = _rootSession;
		}

		InvokeBaseClient(client => client.ConfirmWindowClose(), session);
	}

	/// <summary>
	/// Always opens the picker. When there is no current transfer it closes the dialog. When the
	/// chosen building has the same received count and offset as the current one, nothing changes.
	/// Otherwise the new controller is prepared and, on success, installed and the page reloaded.
	/// </summary>
	public void SyncFromSession(List<string> fileGuids)
	{
		UploadController controller = CreateUploadController();
		SelectBuilding(controller, false);
		if (controller.Session == null)
		{
			return;
		}

		if (GetSession2().Session != null)
		{
			if (GetSession2().Session.BytesReceived == controller.Session?.BytesReceived &&
			    GetSession2().Session.GetOffset() == controller.Session?.GetOffset())
			{
				return;
			}

			controller.Configure(controller.Session, controller.GetFolderPath());
			if (!PrepareSession(controller))
			{
				Logger.LogError(ResourceStringLoader.LookupString(1372573144), null);
				return;
			}

			if (!TryPrepareUpload(controller, out string reason))
			{
				Logger.LogInfo(ResourceStringLoader.LookupString(1372572969) + reason, null);
				return;
			}

			SetSession(controller);
			InvokeUploadClient(client => client.ReloadPage(), _rootSession);
			return;
		}

		OnBeforeClose();
	}

	/// <summary>
	/// Shows the modal IFC configuration dialog first, so the returned name reflects any change
	/// made there.
	/// </summary>
	internal string GetSessionName()
	{
		UiDispatcher.Invoke(ShowIfcConfiguration, null);
		return GetSession2().Selection.GetDisplayName();
	}

	/// <summary>
	/// Folders are grouped by parent id and the tree is built from those with a null parent. For
	/// example, A (no parent) with child B gives one root A whose Children holds B.
	/// </summary>
	public List<PluginWeb_Folder> GetFolders()
	{
		ArgumentGuards.ThrowIfNull(GetSession(), ResourceStringLoader.LookupString(1372529803),
			ResourceStringLoader.LookupString(1372572875));
		List<BoxFolder> folders = GetSession().GetClient().GetRepository().GetFolders();
		return BuildFolderTree(folders.ToLookup(folder => folder.GetParentId()), default(EntityId?));
	}

	public List<BoxPropertyValue> GetFolderDetails(long folderId)
	{
		IDocumentView view = GetSession();
		ArgumentGuards.ThrowIfNull(view, ResourceStringLoader.LookupString(1372529803),
			ResourceStringLoader.LookupString(1372572875));
		return view.GetClient().GetRepository().GetPropertyValues(folderId);
	}

	public virtual bool IsUploadEnabled()
	{
		return false;
	}

	public virtual PluginWeb_UploadSideBar GetSideBar()
	{
		return null;
	}

	/// <summary>
	/// A lookup returns an empty sequence for a missing key, so folders without children get an
	/// empty Children list.
	/// </summary>
	private List<PluginWeb_Folder> BuildFolderTree(ILookup<EntityId?, BoxFolder> foldersByParent, EntityId? parentId)
	{
		var result = new List<PluginWeb_Folder>();
		foreach (BoxFolder folder in foldersByParent[parentId])
		{
			PluginWeb_Folder pluginFolder = PluginWeb_Folder.CreatePluginFolderFromBoxFolder(folder);
			pluginFolder.Children = BuildFolderTree(foldersByParent, folder.GetId());
			result.Add(pluginFolder);
		}

		return result;
	}

	/// <summary>
	/// A single-file form of ApplyToFiles with the same return value and notifications.
	/// </summary>
	public bool ApplyFileAction(string fileGuid, EntityId propertyId, object value, bool silent)
	{
		return ApplyToFiles(new List<string> { fileGuid }, propertyId, value, silent);
	}

	/// <summary>
	/// Guids with no matching file are only warned about; the rest are still processed. Returns
	/// true when at least one file changed. For example, 3 guids with 2 found and 1 accepted by the
	/// handler returns true and, unless silent, pushes just that one file.
	/// </summary>
	public bool ApplyToFiles(List<string> fileGuids, EntityId propertyId, object value, bool silent)
	{
		List<PluginWeb_File> files = GetSession2().AllFiles
			.Where(file => fileGuids.Contains(file.NativeFileGuid))
			.ToList();
		if (files.Count != fileGuids.Count)
		{
			Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372572846), propertyId,
				string.Join(ResourceStringLoader.LookupString(1372572720), fileGuids)), null);
		}

		var changedFiles = new List<PluginWeb_File>(fileGuids.Count);
		PluginPropertyHandler handler = GetSession2().FindCustomProperty(h => h.GetDefinitionId() == propertyId);
		if (handler != null)
		{
			files.ForEach(file =>
			{
				string reason = string.Empty;
				// Only files the handler accepted get the OnFileAdded hook and count as changed; a
				// rejection reason is logged at debug level.
				if (handler.ApplyToFile(this, file, value, ref reason))
				{
					OnFileAdded(file, propertyId, value);
					changedFiles.Add(file);
					return;
				}

				Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372575732), handler.GetHandlerName(),
					file.NativeCadName, value, reason), null);
			});
			// A failed group validation over the changed files is only logged and does not undo
			// them.
			if (!handler.ValidateFiles(this, changedFiles))
			{
				Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372572728), handler.GetHandlerName(),
					files.Select(file => file.NativeCadName).ToList()), null);
			}
		}
		else
		{
			Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372573691), propertyId, value), null);
		}

		bool changed = changedFiles.Count > 0;
		if (changed && !silent)
		{
			Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372573584), propertyId,
				string.Join(ResourceStringLoader.LookupString(1372572720), changedFiles.Select(file => file.NativeCadName)),
				value), null);
			NotifyFilesChanged(changedFiles);
		}

		return changed;
	}

	/// <summary>
	/// Returns null for null input or on any exception. A missing project context falls back to the
	/// default root folder id.
	/// </summary>
	public PathSettings LoadFileItems(List<FileEntry> items)
	{
		if (items == null)
		{
			return null;
		}

		try
		{
			IProjectRepository repository = GetSession().GetClient().GetRepository();
			EntityId rootFolderId = GetProjectContext()?.RootFolderId ?? default(EntityId);
			return repository.GetPathSettings(rootFolderId, items);
		}
		catch (Exception ex)
		{
			Logger.LogError(ResourceStringLoader.LookupString(1372573530), ex);
			return null;
		}
	}

	/// <summary>
	/// Visibility follows the handler's availability, and the client is updated only when that
	/// differs from the column's current state. A missing handler or column ends with a warning.
	/// </summary>
	public void ToggleColumnVisibility(EntityId propertyId)
	{
		PluginPropertyHandler handler = GetSession2().FindCustomProperty(h => h.GetDefinitionId() == propertyId);
		if (handler != null)
		{
			PluginWeb_CustomColumn column = GetSession2().GetUploadLayout().CustomColumns
				.Find(c => c.PropertyDefinitionMasterId == propertyId);
			if (column != null)
			{
				bool isVisible = handler.IsAvailable(this);
				if (column.IsVisible != isVisible)
				{
					column.IsVisible = isVisible;
					InvokeUploadClient(client => client.UpdateColumnVisibility(propertyId, isVisible), _rootSession);
					return;
				}

				Logger.LogDebug(ResourceStringLoader.LookupString(1372573462) + handler.GetHandlerName() +
				                ResourceStringLoader.LookupString(1372573410), null);
				return;
			}
		}

		Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372573391), propertyId,
			handler?.GetHandlerName()), null);
	}

	/// <summary>
	/// Does nothing when the column is missing or already in the requested state. When a hidden
	/// handler's column is turned on, its values are filled into all files and those files pushed
	/// before the column change is sent.
	/// </summary>
	public void SetColumnVisibility(EntityId propertyId, bool visible)
	{
		PluginWeb_CustomColumn column = GetSession2().GetUploadLayout().CustomColumns
			.Find(c => c.PropertyDefinitionMasterId == propertyId);
		if (column == null)
		{
			Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372573305), propertyId), null);
			return;
		}

		if (column.IsVisible == visible)
		{
			Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372573201), propertyId), null);
			return;
		}

		PluginPropertyHandler handler = GetSession2().FindCustomProperty(h => h.GetDefinitionId() == propertyId);
		if (handler.IsHidden() && visible)
		{
			handler.PopulateFiles(this, GetSession2().AllFiles);
			NotifyFilesChanged(GetSession2().AllFiles);
		}

		column.IsVisible = visible;
		InvokeUploadClient(client => client.UpdateColumnVisibility(propertyId, visible), _rootSession);
		Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372570057), propertyId, visible), null);
	}

	/// <summary>
	/// Each matched column is updated without a push of its own, then all files are pushed once and
	/// one bulk update carries the full requested id list, including ids that had no column.
	/// </summary>
	public void SetColumnsVisibility(List<EntityId> propertyIds, bool visible)
	{
		List<PluginWeb_CustomColumn> columns = GetSession2().GetUploadLayout().CustomColumns
			.Where(column => propertyIds.Contains(column.PropertyDefinitionMasterId))
			.ToList();
		if (!columns.Any())
		{
			Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372570010), propertyIds.Count), null);
			return;
		}

		foreach (PluginWeb_CustomColumn column in columns)
		{
			ApplyColumnVisibility(column, visible);
		}

		NotifyFilesChanged(GetSession2().AllFiles);
		InvokeUploadClient(client => client.UpdateVisibilityForColumns(propertyIds, visible), _rootSession);
	}

	/// <summary>
	/// The flag is set before values are filled, and no client push happens here;
	/// SetColumnsVisibility sends those.
	/// </summary>
	private void ApplyColumnVisibility(PluginWeb_CustomColumn column, bool visible)
	{
		if (column.IsVisible == visible)
		{
			Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372573201), column.PropertyDefinitionMasterId),
				null);
			return;
		}

		column.IsVisible = visible;
		PluginPropertyHandler handler =
			GetSession2().FindCustomProperty(h => h.GetDefinitionId() == column.PropertyDefinitionMasterId);
		if (handler.IsHidden() && visible)
		{
			handler.PopulateFiles(this, GetSession2().AllFiles);
		}

		Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372570057), column.PropertyDefinitionMasterId,
			visible), null);
	}

	/// <summary>
	/// An empty list returns at once with no log or push. For every known property, each file that
	/// has it gets its editable flag and reason recomputed by the handler.
	/// </summary>
	public void ApplyEditableFlags(List<EntityId> propertyIds, bool silent)
	{
		if (propertyIds.Count <= 0)
		{
			return;
		}

		foreach (EntityId propertyId in propertyIds)
		{
			PluginPropertyHandler handler = GetSession2().FindCustomProperty(h => h.GetDefinitionId() == propertyId);
			if (handler == null)
			{
				// An unknown property is skipped; later ids still get their editable flags and the
				// final notify is sent.
				continue;
			}

			foreach (PluginWeb_File file in GetSession2().AllFiles)
			{
				PluginWeb_Property property = file.GetPropertyIfExists(propertyId);
				if (property != null)
				{
					property.IsEditable = handler.CheckEditable(this, file, out string reason);
					property.EditableReason = reason;
				}
			}
		}

		Logger.LogDebug(ResourceStringLoader.LookupString(1372569911), null);
		if (!silent)
		{
			NotifyFilesChanged(GetSession2().AllFiles);
		}
	}

	/// <summary>
	/// Only negative ids are processed; for ids -5 and 12, only -5 is looked up. An empty list or
	/// all-skipped list still logs and, unless silent, pushes all files.
	/// </summary>
	public void ApplyPropertyValues(List<EntityId> propertyIds, bool silent)
	{
		foreach (EntityId propertyId in propertyIds)
		{
			if ((long)propertyId >= 0L)
			{
				continue;
			}

			PluginPropertyHandler handler = GetSession2().FindCustomProperty(h => h.GetDefinitionId() == propertyId);
			if (handler == null)
			{
				Logger.LogTrace(string.Format(ResourceStringLoader.LookupString(1372569861), propertyId), null);
				// An unknown handler is skipped; the remaining ids are still processed.
				continue;
			}

			foreach (PluginWeb_File file in GetSession2().AllFiles)
			{
				PluginWeb_Property property = file.GetPropertyIfExists(propertyId);
				if (property == null)
				{
					Logger.LogTrace(string.Format(ResourceStringLoader.LookupString(1372569794), file.NativeFileGuid,
						propertyId), null);
				}
				else
				{
					handler.OnPropertyApplied(file, property);
				}
			}
		}

		Logger.LogDebug(ResourceStringLoader.LookupString(1372569911), null);
		if (!silent)
		{
			NotifyFilesChanged(GetSession2().AllFiles);
		}
	}

	/// <summary>
	/// Returns an empty string when the file or handler is missing; otherwise the handler supplies
	/// the value.
	/// </summary>
	public string GetPropertyValue(string fileGuid, EntityId propertyId)
	{
		PluginWeb_File file = GetSession2().FindFileByGuid(fileGuid);
		if (file == null)
		{
			Logger.LogTrace(ResourceStringLoader.LookupString(1372569775) + fileGuid, null);
			return string.Empty;
		}

		PluginPropertyHandler handler = GetSession2().FindCustomProperty(h => h.GetDefinitionId() == propertyId);
		if (handler == null)
		{
			Logger.LogTrace(string.Format(ResourceStringLoader.LookupString(1372569794), fileGuid, propertyId), null);
			return string.Empty;
		}

		return handler.GetFileValue(file);
	}

	/// <summary>
	/// One entry per property on the file, in the file's order. The handler's value is used when
	/// one exists, otherwise the stored text value or an empty string.
	/// </summary>
	public List<KeyValueRpc_IdString> GetPropertyValues(string fileGuid)
	{
		var values = new List<KeyValueRpc_IdString>();
		PluginWeb_File file = GetSession2().FindFileByGuid(fileGuid);
		if (file == null)
		{
			Logger.LogTrace(ResourceStringLoader.LookupString(1372569734) + fileGuid, null);
			return values;
		}

		file.Properties.Select(property => property.PropertyDefinitionMasterID).ToList().ForEach(propertyId =>
		{
			PluginPropertyHandler handler = GetSession2().FindCustomProperty(h => h.GetDefinitionId() == propertyId);
			string value;
			if (handler != null)
			{
				value = handler.GetFileValue(file);
			}
			else
			{
				value = file.GetPropertyIfExists(propertyId)?.TextValue ?? string.Empty;
			}

			values.Add(new KeyValueRpc_IdString(propertyId, value));
		});
		return values;
	}

	/// <summary>
	/// Preview data is looked up by the file's native guid in the context.
	/// </summary>
	private PluginWeb_FilePreview CreateDrawingPreview(PluginWeb_File file)
	{
		var preview = new PluginWeb_FilePreview();
		preview.Data = GetContext().GetPreviewData(file.NativeFileGuid);
		return preview;
	}

	private PluginWeb_FilePreview CreateModelPreview()
	{
		return new PluginWeb_FilePreview();
	}

	/// <summary>
	/// Common rows come first, and a preview info row is added only when that text is not blank.
	/// </summary>
	private List<KeyValueStringString> GetDrawingDetails(PluginWeb_File file)
	{
		Logger.LogTrace(ResourceStringLoader.LookupString(1372569709) + file.FileName, null);
		List<KeyValueStringString> details = GetCommonDetails(file);
		Logger.LogTrace(ResourceStringLoader.LookupString(1372569633) + file.FileName, null);
		Logger.LogTrace(ResourceStringLoader.LookupString(1372570615) + file.NativeFileGuid, null);
		string previewInfo = GetContext().GetPreviewInfo(file.NativeFileGuid);
		if (!string.IsNullOrWhiteSpace(previewInfo))
		{
			Logger.LogTrace(ResourceStringLoader.LookupString(1372570563) + previewInfo, null);
			details.Add(new KeyValueStringString(MessageFactory.PreviewInfoLabel.ToLocalizedText(), previewInfo));
		}

		Logger.LogTrace(string.Format(ResourceStringLoader.LookupString(1372570550), details.Count), null);
		return details;
	}

	/// <summary>
	/// The rooms row appears only for a count above 0. IFC files add the text of the property whose
	/// definition id is -998 when present, and the configuration summary is refreshed before it is
	/// read.
	/// </summary>
	private List<KeyValueStringString> GetModelDetails(PluginWeb_File file)
	{
		List<KeyValueStringString> details = GetCommonDetails(file);
		if (file.RoomsExport.Value > 0)
		{
			details.Add(new KeyValueStringString(MessageFactory.RoomsLabel.ToLocalizedText(),
				file.RoomsExport.Value.ToString()));
		}

		if (file.FileAssetType == ViewFileType.IFC)
		{
			PluginWeb_Property schemaProperty =
				file.Properties.Find(property => (long)property.PropertyDefinitionMasterID == -998L);
			if (schemaProperty != null)
			{
				details.Add(new KeyValueStringString(ResourceStringLoader.LookupString(1372570503), schemaProperty.TextValue));
			}
		}

		if (GetSession2() != null && GetSession2().Configuration != null)
		{
			GetSession2().Configuration.Refresh();
			var configurationDetail = new KeyValueStringString(MessageFactory.Resources2.ToLocalizedText(),
				GetSession2().Configuration.GetSummary());
			details.Add(configurationDetail);
		}

		return details;
	}

	/// <summary>
	/// Always three rows: name, last upload (blank text becomes empty) and version, which is null
	/// when the box feature is off.
	/// </summary>
	private List<KeyValueStringString> GetCommonDetails(PluginWeb_File file)
	{
		var details = new List<KeyValueStringString>();
		details.Add(new KeyValueStringString(MessageFactory.NameLabel.ToLocalizedText(), file.NativeCadName));
		details.Add(new KeyValueStringString(MessageFactory.LastUploadLabel.ToLocalizedText(),
			string.IsNullOrWhiteSpace(file.LastUpload) ? string.Empty : file.LastUpload));
		details.Add(new KeyValueStringString(MessageFactory.VersionLabel.ToLocalizedText(),
			GetProjectContext().IsBoxEnabled() ? file.BoxData.Version : null));
		return details;
	}

	/// <summary>
	/// Replaces the selection with the same id in place; an unknown file or selection id is only
	/// warned about. A room export selection also updates the file's export flag while keeping its
	/// room count.
	/// </summary>
	public void UpdatePreviewSelection(string fileGuid, PluginWeb_PreviewSelection selection)
	{
		PluginWeb_File file = GetSession2().AllFiles.FirstOrDefault(f => f.NativeFileGuid == fileGuid);
		if (file == null)
		{
			Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372570491), fileGuid, selection.Id), null);
			return;
		}

		int index = file.PreviewSelections.FindIndex(s => s.Id == selection.Id);
		if (index < 0)
		{
			Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372570403), fileGuid, selection.Id), null);
			return;
		}

		file.PreviewSelections[index] = selection;
		if (selection.Id == ExportKind.RoomExport)
		{
			file.RoomsExport = new KeyValueBooleanNumber(selection.Selected, file.RoomsExport.Value);
		}

		NotifyFilesChanged(new List<PluginWeb_File> { file });
	}

	public virtual void OnFileAdded(PluginWeb_File file, EntityId propertyId, object value)
	{
	}

	public virtual void OnFileRemoved(PluginWeb_File file)
	{
	}

	/// <summary>
	/// An empty list shows nothing. The details text is a separator, the intro and a separator,
	/// then each non-empty failure message followed by a separator; the project details in each
	/// tuple are not used.
	/// </summary>
	private static void ShowModelWarnings(List<Tuple<ValidationFailure, ProjectDetails>> failures)
	{
		if (failures.Count <= 0)
		{
			return;
		}

		var options = default(MessageBoxOptions);
		options.SetMessage(MessageFactory.ModelWarningsTitle.ToLocalizedText());
		options.SetIcon(MessageBoxButtons.Warning);
		var details = new StringBuilder();
		string intro = MessageFactory.ModelWarningsIntro.ToLocalizedText();
		details.Append(ResourceStringLoader.LookupString(1372535153) + intro + ResourceStringLoader.LookupString(1372535153));
		foreach (Tuple<ValidationFailure, ProjectDetails> failure in failures)
		{
			ValidationFailure validationFailure = failure.Item1;
			if (!string.IsNullOrEmpty(validationFailure.ErrorMessage))
			{
				details.Append(validationFailure.ErrorMessage + ResourceStringLoader.LookupString(1372535153));
			}
		}

		options.SetDetails(details.ToString());
		options.SetHeight(680);
		ValidationLogger.Release(options);
	}

	public virtual void OnUnload()
	{
	}

	/// <summary>
	/// Asks the site restrictions for the session's total byte count and offset; the same query
	/// also supplies the limits in CreateComponent.
	/// </summary>
	public static bool HasPendingMappings(UploadControllerBase controller)
	{
		long bytesTotal = controller.GetSession2().Session.BytesTotal;
		long offset = controller.GetSession2().Session.GetOffset();
		return controller.GetSession().GetClient().GetApi().GetSiteRestrictions(bytesTotal, offset).HasMappings();
	}

	private void ForwardNotification(string message, MessageNotifier.NotificationLevel level, int progress)
	{
		OnNotification(message, level, progress);
	}

	/// <summary>
	/// Kept as a method so MeasureAndLog can time it as an action; it loads files from the model,
	/// the transfer and the folder tree.
	/// </summary>
	private void LoadSessionFiles()
	{
		GetSession2().LoadFiles(GetUploadModel(), GetSession2().Session, GetSession2().GetFolderTree());
	}

	/// <summary>
	/// Opens the IFC configuration window modally and returns after it closes.
	/// </summary>
	private void ShowIfcConfiguration()
	{
		var uploader = new IfcConfigurationUploader(this);
		WebViewOptions options = uploader.GetValueSource();
		IClientSession session = GetFactory().OpenWindow(options);
		GetFactory().ShowDialog(session);
	}
}
