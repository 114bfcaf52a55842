/*
 * Acts as a transaction step over a plugin's basepoints: Initialize loads all of them, CanCommit
 * decides whether one may be removed, and Commit removes it. All state lives in the wrapped
 * BasepointPlugin; this class forwards calls and, in CanCommit, may ask the user to confirm.
 * Commit itself checks nothing, so it relies on CanCommit being called first.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using MessageBoxResult2 = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxResult2;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [CommandGroup]
    class BasepointSelectorCommands : CommandModule, ITransactionStep<PluginWeb_Basepoint, List<PluginWeb_Basepoint>>
    {
        private readonly BasepointPlugin _instance;

        internal BasepointSelectorCommands(BasepointPlugin instance)
        {
            _instance = instance;
        }


        /// <summary>
        /// Commands are registered under the class name, so renaming the class changes the
        /// namespace callers must use.
        /// </summary>
        public override string CommandsNamespace => nameof(BasepointSelectorCommands);
        

        public void Commit(PluginWeb_Basepoint obj)
        {
            _instance.RemoveBasepoint(obj);
        }

        public bool CanCommit(PluginWeb_Basepoint obj)
        {
            // A basepoint without an Id, or one the plugin doesn't hold, can't be removed.
            if (obj == null || string.IsNullOrEmpty(obj.Id))
            {
                return false;
            }

            if (!_instance.HasBasepoint(obj))
            {
                return false;
            }

            var currentBasepoint = _instance.GetSelectedBasepoint();
            if (currentBasepoint != null)
            {
                // Only removing a basepoint other than the selected one needs confirmation; with
                // nothing selected, or the selected one itself, it passes without a dialog.
                if (obj.Id != currentBasepoint.Id)
                {
                    MessageBoxResult2? result = DialogServiceProxy.ShowChoiceDialog(string.Empty,
                        MessageFactory.Warning_Basepoint_Body.GetMessage(),
                        MessageFactory.Warning_Basepoint_Title.GetMessage(),
                        MessageFactory.Button_Yes.GetLabel(),
                        MessageFactory.Button_No.GetLabel());
                    // Closing the dialog without an answer is treated as Cancel, and the change is
                    // refused.
                    if (!result.HasValue || result.Value == MessageBoxResult2.Cancel)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public List<PluginWeb_Basepoint> Initialize()
        {
            return _instance.GetAllBasepoints();
        }

        public PluginWeb_Basepoint GetCurrentBasepoint()
        {
            return _instance.GetSelectedBasepoint();
        }

        public PluginWeb_Basepoint GetLastUploadedBasepoint()
        {
            return _instance.GetDefaultBasepoint();
        }
    }
}
