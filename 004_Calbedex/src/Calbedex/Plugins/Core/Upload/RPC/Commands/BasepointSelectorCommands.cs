/*
 * Exposes basepoint selection to the web dialog as RPC commands. The dialog gets the options from
 * Initialize, asks CanCommit, and calls Commit only after CanCommit allows it. CanCommit refuses a
 * null basepoint, an empty Id, or a basepoint that differs from the user's selection. It accepts
 * without asking when no basepoint is selected yet or when the same Id is picked again. Otherwise
 * it shows a yes/no dialog before the change is allowed.
 */
using System.Collections.Generic;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands {
    [CollabFeature]
    internal class BasepointSelectorCommands
        : CommandModuleBase, ICommitter<PluginWeb_Basepoint, List<PluginWeb_Basepoint>> {
        readonly IBasepointSelector _instance;

        internal BasepointSelectorCommands(IBasepointSelector instance) {
            _instance = instance;
        }
        public override string CommandsNamespace => "CalbedexWebUpload.RpcCommands";


        public void Commit(PluginWeb_Basepoint obj) {
            _instance.SetSelectedBasepointBasedOnBasepointSelection(obj);
        }

        public bool CanCommit(PluginWeb_Basepoint obj) {
            if (obj == null || string.IsNullOrEmpty(obj.Id)) {
                return false;
            }

            // A basepoint that does not match what the user selected is refused before any dialog
            // appears.
            if (!_instance.IsBasepointEqualToUserSelection(obj)) {
                return false;
            }

            // Get current basepoint
            var currentBasepoint = _instance.GetSelectedBasepoint();

            // Break early if the current basepoint is null
            if (currentBasepoint == null) {
                // With nothing selected yet, there is nothing to overwrite, so no confirmation is
                // needed.
                return true;
            }

            // No confirmation necessary if the user selects the initial basepoint again. 
            // Likewise no confirmation necessary if the user does not select a different basepoint.
            if (obj.Id == currentBasepoint.Id) {
                return true;
            }

            // Show confirmation dialog on change of basepoint
            var res = Dialogs.ShowYesNo(
                string.Empty,
                ErrorFactory.ErrorMessage003.Translated(),
                ErrorFactory.ErrorMessage114.Translated(),
                ErrorFactory.ErrorMessage022.TranslatedCaption(),
                ErrorFactory.ErrorMessage023.TranslatedCaption()
            );

            // A dialog closed without an answer gives null and refuses the change. Any answer
            // other than No, for example Yes, allows it.
            return res.HasValue && res.Value != MessageBoxResult.No;
        }

        public List<PluginWeb_Basepoint> Initialize() {
            return _instance.EnsureOverrideParameters_Basepoint();
        }
        public PluginWeb_Basepoint GetCurrentBasepoint() {
            return _instance.GetSelectedBasepoint();      
         }
        public PluginWeb_Basepoint GetLastUploadedBasepoint() {
            return _instance.GetLastUploadedBasepoint();
        }
    }

}
