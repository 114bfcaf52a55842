/*
 * Base for upload plugins that commit a share. It registers CollabShareCommands, and CommitShare
 * checks the service, checks the upload state supplied by the subclass, reads the current model,
 * then saves a ResourceInfo through Service. Subclasses provide the item id, revision id,
 * component name and upload state.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Share.Frontend;

internal abstract class ShareCommitterBase : UploadPluginBase
{
	public IDataGateway Service;
	protected abstract string GetItemId();
	protected abstract string GetRevisionId();
	protected abstract string GetComponentName();
	protected abstract UploadState GetUploadState();
	protected override void AddCommands2(ref List<CommandModule> commands)
	{
		List<CommandModule> inp = commands;
		CollabShareCommands shareCommands = new CollabShareCommands(this);
		inp.Add(shareCommands);
	}

	public Calbedex.Plugins.Core.Collab.Share.Frontend.PluginWeb_ShareCommitResult CommitShare()
	{
		Calbedex.Plugins.Core.Collab.Share.Frontend.PluginWeb_ShareCommitResult result;
		// If LogIfNotNull rejects Service, the commit ends as a critical failure before any dialog
		// is shown.
		if (!ConditionRules.LogIfNotNull(Service, "Authentication/IsLoggedIn"))
		{
			result = Calbedex.Plugins.Core.Collab.Share.Frontend.PluginWeb_ShareCommitResult.FailedCritical();
		}
		else
		{
			UploadState state = this.GetUploadState();
			// Unsaved changes need the user's confirmation; any answer other than Yes ends in a
			// plain, non-critical failure.
			if (state == UploadState.UnsavedChanges)
			{
				DialogOutcome? outcome = DialogServiceProxy.ShowResultDialog("Unsaved changes!", string.Empty, DialogButtons.YesNo, MessageBoxIcon.Asterisk);
				if (outcome.GetValueOrDefault() != DialogOutcome.Yes)
				{
					Logger.LogInfo("Upload cancelled because of unsaved changes", null);
					result = Calbedex.Plugins.Core.Collab.Share.Frontend.PluginWeb_ShareCommitResult.Failed(string.Empty);
					return result;
				}
			}
			else if (state != UploadState.None)
			{
				// Here the state is neither UnsavedChanges nor None; every such state fails, and
				// only NotSaved shows the user a dialog first.
				if (state == UploadState.NotSaved)
				{
					DialogServiceProxy.ShowResultDialog("You can't export until the model has been saved to disk", string.Empty, DialogButtons.OK, MessageBoxIcon.Asterisk);
				}
				Logger.LogInfo(string.Format("Can't upload: {0}", state), null);
				result = Calbedex.Plugins.Core.Collab.Share.Frontend.PluginWeb_ShareCommitResult.Failed(string.Empty);
				return result;
			}
			// GetItemId becomes the resource description and GetRevisionId its title.
			string description = this.GetItemId();
			string componentName = this.GetComponentName();
			string title = this.GetRevisionId();
			Tracked<UserDisciplineResult> discipline = this.qqa();
			// If the current model can't be read, its Label is logged as the error and the commit
			// fails critically.
			if (!discipline.ReadFlag())
			{
				Logger.LogError("Component '" + componentName + "' error: couldn't get current model - error: " + discipline.Label, null);
				result = Calbedex.Plugins.Core.Collab.Share.Frontend.PluginWeb_ShareCommitResult.FailedCritical();
			}
			else
			{
				ResourceInfo resourceInfo = new ResourceInfo();
				// The resource takes its id from the current model's UserDiscipline.
				resourceInfo.set_Id(discipline.GetValue().UserDiscipline.Id);
				resourceInfo.set_Title(title);
				resourceInfo.set_Description(description);
				ResourceInfo res = resourceInfo;
				try
				{
					OperationResult2 job = Service.SaveContact(res);
					// A null result or a false ogh counts as failure; ogi is logged as the message
					// on both outcomes.
					if (job == null || !job.ogh)
					{
						Logger.LogError("Component '" + componentName + "' with error message - error: " + ((job != null) ? job.ogi : null), null);
						result = Calbedex.Plugins.Core.Collab.Share.Frontend.PluginWeb_ShareCommitResult.FailedCritical();
					}
					else
					{
						Logger.LogInfo("Export of " + componentName + " was successful - message: " + job.ogi, null);
						result = Calbedex.Plugins.Core.Collab.Share.Frontend.PluginWeb_ShareCommitResult.Success();
					}
				}
				catch (Exception ex)
				{
					// Exceptions from SaveContact are logged by message and turned into a critical
					// failure, so the caller receives a result.
					Logger.LogError("Component '" + componentName + "' with error message - error: " + ex.Message, null);
					result = Calbedex.Plugins.Core.Collab.Share.Frontend.PluginWeb_ShareCommitResult.FailedCritical();
				}
			}
		}
		return result;
	}
}
