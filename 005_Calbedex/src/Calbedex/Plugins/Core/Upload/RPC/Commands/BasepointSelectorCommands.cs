/*
 * Exposes basepoint selection to the frontend as a commit handler over an IBasepointService.
 * Initialize lists all basepoints, CanCommit gates a selection, and Commit hands the accepted
 * basepoint to the service's flow control. CanCommit only lets a basepoint through if it has an Id
 * and the service reports it as previously used or assigned. When it also differs from the
 * basepoint current for the selected tab, the user must confirm the change in a message box.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System;
    using System.Collections.Generic;
    using TalbeZa.Core.SharedCommands.MessageBoxCommands;
    using Models;

    [Frontend]
    internal class BasepointSelectorCommands : CommandModule, ICommitHandler<PluginWeb_Basepoint, List<PluginWeb_Basepoint>>
    {
        private readonly IBasepointService _instance;

        internal BasepointSelectorCommands(IBasepointService instance)
        {
            _instance = instance;
        }

        /// <inheritdoc/>
        public override string CommandsNamespace => "basepointSelectorCommands";

        /// <inheritdoc/>
        public void Commit(PluginWeb_Basepoint obj)
        {
            _instance.FlowControl(obj);
        }

        /// <inheritdoc/>
        public bool CanCommit(PluginWeb_Basepoint obj)
        {
            if (obj == null || String.IsNullOrEmpty(obj.Id))
            {
                return false;
            }

            var hasBeenUsedBefore = _instance.IsBasepointPreviouslyUsedOrAssigned(obj);

            // A basepoint the service does not report as used or assigned is refused here, before
            // any prompt is shown.
            if (hasBeenUsedBefore == false)
            {
                return false;
            }

            PluginWeb_Basepoint currentBasepoint = this._instance.GetCurrentBasepointDependingOnTab();

            // With no current basepoint, or when the same Id is chosen again, no confirmation is
            // asked and the commit is allowed.
            if (currentBasepoint != null)
            {
                if (obj.Id != currentBasepoint.Id)
                {
                    MessageBoxChoice? result = MessageBoxHelper.ShowMessageBox(
                        String.Empty,
                        LocalizedStrings.BasepointConfirmModalTitle.GetTranslation(),
                        LocalizedStrings.BasepointConfirmModalConfirm.GetTranslation(),
                        LocalizedStrings.BasepointConfirmModalOkay.GetButtonTranslation(),
                        LocalizedStrings.BasepointConfirmModalCancel.GetButtonTranslation());

                    // A dismissed box gives a null result and counts the same as Cancel; any other
                    // choice lets the commit go ahead.
                    if (result == null ||
                        (result != null && result == MessageBoxChoice.Cancel))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <inheritdoc/>
        public List<PluginWeb_Basepoint> Initialize()
        {
            return this._instance.GetAllBasepoints();
        }

        /// <summary>
        /// Gets the current basepoint depending on which tab is selected
        /// </summary>
        /// <returns>The current basepoint depending on which tab is selected.</returns>
        public PluginWeb_Basepoint GetCurrentBasepoint()
        {
            return this._instance.GetCurrentBasepointDependingOnTab();
        }

        /// <summary>Gets the last uploaded basepoint</summary>
        /// <returns>The last uploaded basepoint</returns>
        public PluginWeb_Basepoint GetLastUploadedBasepoint()
        {
            return this._instance.GetLastUploadedBasepoint();
        }
    }
}
