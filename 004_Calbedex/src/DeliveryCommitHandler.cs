/*
 * Commits a delivery from a collaboration panel. Commit checks that the session is active and that
 * the request passes AdminSetup validation, then makes sure the document is in a savable state
 * before calling the subclass's SaveDocument and reporting success. Subclasses supply the save
 * state, the save itself and the init data, and the panel registers a CollabDeliveryCommands
 * module that receives this handler.
 */
using System.Collections.Generic;

using global::Calbedex.Plugins.Core.Collab.Delivery;
using global::Calbedex.Plugins.Core.Collab.Delivery.Frontend;

public abstract class DeliveryCommitHandler : CollabPanelBase
{
    public abstract Calbedex.Plugins.Core.Collab.Delivery.Frontend.PluginWeb_DeliveryInitData CreateInitData();
    protected abstract DocumentSaveState GetSaveState();
    protected abstract string SaveDocument();

    protected abstract string GetDisplayName();
    protected abstract string GetCommandKey();
    protected override void AddCollabCommands(ref List<CommandModuleBase> commands)
    {
        commands.Add(item: new CollabDeliveryCommands(this));
    }
    public PluginWeb_DeliveryCommitResult Commit(IDeliveryDetails request)
    {
        if (!GetSession().IsActive())
        {
            return PluginWeb_DeliveryCommitResult.Failed(StringTable.Get(-1170373041));
        }
        if (!new AdminSetup().Validate(request).IsValid)
        {
            var message = StringTable.Get(-1170372876);

            DiagnosticLogger.LogInfo("Invalid commit request: ", null);
            return PluginWeb_DeliveryCommitResult.Failed(message);
        }
        var saveState = GetSaveState();
        // With unsaved changes the user gets a yes/no question, and only Yes falls through to
        // SaveDocument; a null dialog result becomes the enum's default value before the
        // comparison.
        if (saveState == DocumentSaveState.UnsavedChanges)
        {
            var selection = Dialogs.Show(StringTable.Get(-1170368246), string.Empty, DialogButtons.YesNo, MessageIcon.Asterisk);
            if (selection.GetValueOrDefault() != DialogAnswer.Yes)
            {
                DiagnosticLogger.LogInfo("Canceled by the user", null);
                return PluginWeb_DeliveryCommitResult.Failed(string.Empty);
            }
        }
        else if (saveState != DocumentSaveState.Saved)
        {
            if (saveState == DocumentSaveState.NotSaved)
            {
                Dialogs.Show(StringTable.Get(-1170368463), string.Empty, DialogButtons.OK, MessageIcon.Asterisk);
            }
            DiagnosticLogger.LogInfo(string.Format(format: StringTable.Get(-1170368436), arg0: saveState), null);
            return PluginWeb_DeliveryCommitResult.Failed(string.Empty);
        }
        SaveDocument();
        return PluginWeb_DeliveryCommitResult.Success();
    }
}
