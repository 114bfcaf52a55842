/*
 * Base for delivery plugins that registers the delivery command set and gates committing a
 * delivery on item state, info validation and the save state reported by the subclass. Subclasses
 * supply init data, save state, delivery id, description and change cancelling through the
 * abstract members.
 */
using Calbedex.Plugins.Core.Collab.Delivery.Frontend;
using System.Collections.Generic;

public abstract class DeliveryPluginBase : CollabPluginBase
{
    public abstract PluginWeb_DeliveryInitData CreateInitData();

    protected abstract SaveStatus GetSaveState();

    protected abstract string GetDeliveryId();

    protected abstract string _CancelChanges();

    protected abstract string GetDescription();

    protected override void AddOwnCommands(ref List<PluginCommands> commands)
    {
        commands.Add(new CollabDeliveryCommands(this));
    }

    public PluginWeb_DeliveryCommitResult CommitDelivery(IDeliveryInfo info)
    {
        // A null item state counts as not uploadable.
        if (!(GetItemState()?.CanUpload() ?? false))
        {
            return PluginWeb_DeliveryCommitResult.Failed(StringTable.Get(1874116799));
        }

        if (!new AdminSetup().Validate(info).IsValid)
        {
            string message = StringTable.Get(1874116612);
            FileLogger.Info(StringTable.Get(1874116655), null);
            return PluginWeb_DeliveryCommitResult.Failed(message);
        }

        SaveStatus state = GetSaveState();
        if (state == SaveStatus.UnsavedChanges)
        {
            // Unsaved changes need a Yes from the user to go on; any other answer is logged and
            // fails with an empty message.
            if (MessageBoxService.QueryResult(StringTable.Get(1874124794), string.Empty, MessageButtons.YesNo, MessageIcon.Asterisk).GetValueOrDefault() != DialogChoice.Yes)
            {
                FileLogger.Info(StringTable.Get(1874124648), null);
                return PluginWeb_DeliveryCommitResult.Failed(string.Empty);
            }
        }
        else if (state != SaveStatus.ReadyForUpload)
        {
            // Every state other than ReadyForUpload fails here, and only NotSaved also shows a
            // message box before the state is logged.
            if (state == SaveStatus.NotSaved)
            {
                MessageBoxService.QueryResult(StringTable.Get(1874124481), string.Empty, MessageButtons.OK, MessageIcon.Asterisk);
            }
            FileLogger.Info(string.Format(StringTable.Get(1874124476), state), null);
            return PluginWeb_DeliveryCommitResult.Failed(string.Empty);
        }

        GetDeliveryId();

        return PluginWeb_DeliveryCommitResult.Success();
    }
}
