/*
 * Coordinates one upload run driven by an UploadControllerBase. Start checks, in order, that the
 * controller exists, that there is a valid document view, that the upload handler exists and that
 * the subclass's Validate passes; it then registers OnControllerCompleted and launches the
 * controller. On completion the handler runs Prepare and then the export, shows the resulting
 * report through the controller and calls OnFinished. An exception from the export becomes a
 * FAILED report. The isRunning flag, true from a successful Prepare until the report is shown,
 * makes any overlapping completion log and return. Subclasses supply Validate and may override the
 * OnStarting, Prepare, OnFinished and LogDetails hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core;
using TalbeZa.Core.SharedCommands;
using MessageBoxResult2 = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxResult2;
namespace Calbedex.Plugins.Core.Upload.Sync;
internal abstract partial class RequestHandlerBase<T> where T : UploadItem
{
	private readonly UploadHandler<T> uploadHandler;

	private readonly UploadControllerBase controller;

	private bool isRunning;

	/// <summary>
	/// This is the last gate in CanStart, and it must set errorMessage, which is logged when it
	/// returns false.
	/// </summary>
	protected abstract bool Validate(out string errorMessage);

	protected RequestHandlerBase(UploadControllerBase rpcCommand, UploadHandler<T> sourceFile)
	{
		controller = rpcCommand;
		uploadHandler = sourceFile;
	}


	public void Start()
	{
		// A failed check only logs: no handler is registered and the controller is not launched.
		if (!CanStart(out var text))
		{
			Logger.LogDebug(ResourceStringLoader.LookupString(1372570331) + text + ResourceStringLoader.LookupString(1372527539), null);
		}
		else
		{
			OnStarting();
			// The handler is attached before Launch, so a completion raised during the launch
			// itself still reaches it.
			controller.AddCompletedHandler(OnControllerCompleted);
			controller.Launch();
		}
	}

	private void OnControllerCompleted(object sender, EventArgs args)
	{
		// A completion that arrives while a run is in progress is logged and ignored instead of
		// starting a second run.
		if (isRunning)
		{
			Logger.LogDebug(ResourceStringLoader.LookupString(1372570300), null);
			return;
		}
		// The base Prepare always returns true after raising a PROCESSING status. An override that
		// returns false stops the run before any export and leaves isRunning false.
		isRunning = Prepare(out var errorMessage);
		if (!isRunning)
		{
			Logger.LogInfo(ResourceStringLoader.LookupString(1372570225) + errorMessage + ResourceStringLoader.LookupString(1372527539), null);
			return;
		}
		ExportReport report = null;
		try
		{
			report = RunExport();
		}
		catch (Exception ex)
		{
			Logger.LogError(ResourceStringLoader.LookupString(1372570207), ex);
			// The exception is only logged; the user sees a generic FAILED report built from
			// MessageFactory.ExportFailed.
			report = ExportReport.Build(ExportStatus.FAILED, MessageFactory.ExportFailed, false, string.Empty);
		}
		controller.ShowExportResult(report);
		// The flag is cleared before OnFinished, so completions seen during that hook are no
		// longer rejected.
		isRunning = false;
		OnFinished(report);
	}

	private void MapDrawings(T rpcDetails)
	{
		DictionaryHolder holder = new DictionaryHolder();
		// Seeds the primary map, keyed by native file guid, from session drawing files that have
		// both a building-model id and a drawing external id. ToDictionary throws if two such
		// files share a guid.
		holder.SetPrimaryValues(controller.GetSession2().Files.Where((PluginWeb_File file) => file.IsDrawing() && !string.IsNullOrWhiteSpace(file.BuildingModelExternalId) && !string.IsNullOrWhiteSpace(file.DrawingExternalId)).ToDictionary((PluginWeb_File file) => file.NativeFileGuid, (PluginWeb_File file) => file.DrawingExternalId));
		holder.SetSecondaryValues(new Dictionary<string, string>());
		DictionaryHolder mapping = holder;
		foreach (SheetItem sheet in rpcDetails.ViewFilter.Sheets)
		{
			// Sheets from the view filter add or overwrite entries, so a sheet's drawing id wins
			// over the session file's.
			mapping.GetPrimaryValues()[sheet.GetNativeFileGuid()] = sheet.DrawingExternalId;
		}
		foreach (ProjectDetails item in controller.GetUploadModel().GetProjectDetails().Where((ProjectDetails project) => mapping.GetPrimaryValues().ContainsKey(project.Guid) && project.GetEntries() != null)
			.ToList())
		{
			foreach (BoxPropertyInfo item2 in item.GetEntries())
			{
				if (item2.ElementKey != null)
				{
					// Each element key maps to a hash of its project's drawing id and the entry
					// guid; a later entry with the same key overwrites an earlier one.
					mapping.GetSecondaryValues()[item2.ElementKey] = HashUtilities.ComputeHash(mapping.GetPrimaryValues()[item.Guid], item2.Guid);
				}
			}
		}
		rpcDetails.ViewFilter.ApplyMapping(mapping);
	}

	protected virtual void OnStarting()
	{
		Logger.LogInfo(ResourceStringLoader.LookupString(1372571061), null);
	}

	protected virtual bool Prepare(out string errorMessage)
	{
		Logger.LogInfo(ResourceStringLoader.LookupString(1372571033), null);
		ItemReference reference = new ItemReference
		{
			Source = MessageFactory.ExportPreparing,
			Index = 0
		};
		ExportReport lastResult = ExportReport.CreateFromPayload(ExportStatus.PROCESSING, reference);
		OnStatusChanged(this, new ExportStatusEventArgs(lastResult, string.Empty, string.Empty));
		// The message is assigned even on success because an out parameter must always be set.
		errorMessage = ResourceStringLoader.LookupString(1372570996);
		return true;
	}

	protected virtual void OnFinished(ExportReport exportResult)
	{
		Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372570982), exportResult?.Status), null);
	}

	protected virtual void LogDetails(ExportReport exportResult)
	{
		Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372570952), exportResult?.Status, exportResult?.Source?.ToDisplayText() ?? string.Empty), null);
	}

	private bool HasEnoughDiskSpace()
	{
		double requiredSpace = VectorUtils.GigabytesToBytes(3.0);
		long freeSpace = AppUtilities.GetFreeDiskSpace();
		// A value of -1 means free space is unknown, and the check is skipped; otherwise, less
		// than 3 GB prompts the user.
		if (freeSpace > -1 && freeSpace < requiredSpace)
		{
			MessageBoxResult2? result = DialogServiceProxy.ShowChoiceDialog(ResourceStringLoader.LookupString(1372527499), MessageFactory.LowDiskSpaceMessage.ToLocalizedText(), MessageFactory.LowDiskSpaceDetail.ToLocalizedText(), MessageFactory.ContinueButton.ToDisplayText(), MessageFactory.CancelButton.ToDisplayText());
			// Only an explicit Cancel stops here; a dialog closed without a choice counts as
			// continue.
			if (result.HasValue && result == MessageBoxResult2.Cancel)
			{
				return false;
			}
		}
		return true;
	}

	private bool ConfirmQueuedFiles()
	{
		List<string> list = controller.GetSession2().SelectedFiles.Select((PluginWeb_File e) => e.NativeFileGuid).ToList() ?? new List<string>();
		if (controller.GetSession2().GetUploadQueue().ContainsAny(list))
		{
			MessageBoxResult2? result = DialogServiceProxy.ShowChoiceDialog(ResourceStringLoader.LookupString(1372527499), MessageFactory.FilesQueuedMessage.ToLocalizedText(), MessageFactory.FilesQueuedDetail.ToLocalizedText(), MessageFactory.UploadAnywayButton.ToDisplayText(), MessageFactory.CancelUploadButton.ToDisplayText());
			// Unlike the disk-space prompt, a dialog closed without a choice also cancels here.
			if (!result.HasValue || result == MessageBoxResult2.Cancel)
			{
				return false;
			}
		}
		return true;
	}

	private void SubscribeToHandler()
	{
		uploadHandler.AddStatusListener(OnStatusChanged);
		uploadHandler.AddMessageListener(OnMessageReceived);
	}

	private void UnsubscribeFromHandler()
	{
		uploadHandler.RemoveStatusListener(OnStatusChanged);
		uploadHandler.RemoveMessageListener(OnMessageReceived);
	}

	private void OnMessageReceived(object sender, Binding args)
	{
		if (controller != null)
		{
			controller.ShowWarningForFile(args.Name, args.Owner.ToLocalizedText(), args.Label);
		}
	}

	private void OnStatusChanged(object sender, EventArgs args)
	{
		if (controller != null)
		{
			// The cast throws InvalidCastException for any EventArgs that is not an
			// ExportStatusEventArgs.
			ExportReport report = ((ExportStatusEventArgs)args).GetResult();
			controller.ShowExportResult(report);
		}
	}

	private bool CanStart(out string errorMessage)
	{
		if (controller == null)
		{
			errorMessage = ResourceStringLoader.LookupString(1372570889);
			return false;
		}
		IDocumentView view = controller.GetDocumentView();
		// A null view is treated the same as an invalid one.
		if (!(view?.IsValid() ?? false))
		{
			errorMessage = ResourceStringLoader.LookupString(1372570877);
			return false;
		}
		if (uploadHandler == null)
		{
			errorMessage = ResourceStringLoader.LookupString(1372570822);
			return false;
		}
		return Validate(out errorMessage);
	}
}
