/*
 * Exposes basepoint selection to the web side under the AnalysisService command namespace. Every
 * call forwards to the BasepointSelectorHost given at construction. The web side gets its options
 * from Initialize and reads the current and last uploaded basepoints. It checks CanCommit before
 * Commit, which writes the chosen basepoint into the hidden schedule.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// BasepointSelectorCommands
    /// </summary>
    [CommandSet]
    internal class BasepointSelectorCommands : CommandBase, ICommitter<PluginWeb_Basepoint, List<PluginWeb_Basepoint>>
    {
        public override string CommandsNamespace => "AnalysisService";

        private readonly BasepointSelectorHost _instance;

        internal BasepointSelectorCommands(BasepointSelectorHost instance)
        {
            _instance = instance;
        }

        public void Commit(PluginWeb_Basepoint obj)
        {
            _instance.UpdateSelectedResolutionValueInHiddenSchedule(obj);
        }

        public bool CanCommit(PluginWeb_Basepoint obj)
        {
            // A basepoint without an Id is rejected before the host is asked anything.
            if (obj == null || string.IsNullOrEmpty(obj.Id))
            {
                return false;
            }

            if (!_instance.CanSetResolutionValueInHiddenSchedule(obj))
            {
                return false;
            }

            // A confirmation prompt appears only when a basepoint is already set and the new one
            // has a different Id. A first selection, or picking the same Id again, is accepted
            // without asking.
            PluginWeb_Basepoint currentAnalysis = _instance.GetCurrentBasepoint();

            if (currentAnalysis != null && obj.Id != currentAnalysis.Id)
            {
                string messageButtonText = MessageFactory.ContinueButton.GetLabel();
                string messageSubHeader = string.Empty;
                string messageHeader = MessageFactory.ChangeConfirmHeader.GetText();
                string messageText = MessageFactory.ChangeConfirmText.GetText();

                // The prompt is shown with Continue and Cancel buttons, and its header and text
                // come from the change-confirmation messages.
                MessageBoxCommands.MessageBoxResult? ioResult = MessageBoxService.PromptForChoice(messageSubHeader, messageHeader, messageText, messageButtonText, MessageFactory.CancelButton.GetLabel());

                if (!ioResult.HasValue || ioResult.HasValue && ioResult.Value == MessageBoxCommands.MessageBoxResult.OK)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the list of basepoints the host offers for selection.
        /// </summary>
        public List<PluginWeb_Basepoint> Initialize()
        {
            return _instance.GetAvailableBasepoints();
        }

        public PluginWeb_Basepoint GetCurrentBasepoint()
        {
            return _instance.GetCurrentBasepoint();
        }

        public PluginWeb_Basepoint GetLastUploadedBasepoint()
        {
            return _instance.GetLastUploadedBasepoint();
        }
    }
}
