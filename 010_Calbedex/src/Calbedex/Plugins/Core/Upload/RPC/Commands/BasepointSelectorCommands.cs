/*
 * Command set behind the basepoint picker. Initialize supplies the basepoints, CanCommit decides
 * whether a choice may be applied, and Commit hands that choice to the definition's
 * SelectBasepoint. The two getters read the current and default selections from the same
 * definition object.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [ExportedCommands]
    internal class BasepointSelectorCommands : ModuleCommandSet,
        ICommitter<PluginWeb_Basepoint, List<PluginWeb_Basepoint>>
    {
        private readonly BasepointPluginDefinition _instance;

        internal BasepointSelectorCommands(BasepointPluginDefinition instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => nameof(BasepointSelectorCommands);

        public void Commit(PluginWeb_Basepoint obj)
        {
            _instance.SelectBasepoint(obj);
        }

        /// <summary>
        /// Rejects a default value or an empty Id first, then any basepoint the definition does not
        /// contain, so the confirmation dialog only appears for an otherwise valid choice.
        /// </summary>
        public bool CanCommit(PluginWeb_Basepoint obj)
        {
            if (obj == default || string.IsNullOrEmpty(obj.Id))
            {
                return false;
            }

            if (!_instance.Contains(obj))
            {
                return false;
            }

            PluginWeb_Basepoint currentBasepoint = _instance.GetSelectedBasepoint();
            // The warning appears only when a different basepoint is already selected; picking the
            // same Id again, or choosing when nothing is selected yet, commits without asking.
            if (currentBasepoint != default && obj.Id != currentBasepoint.Id)
            {
                MessageBoxCommands.MessageBoxResult? result =
                    MessageBoxService.ShowMessageBox(
                        string.Empty, MessageCatalog.WindowTitleWarning.Render(),
                        MessageCatalog.ChangeOriginPointWarning.Render(),
                        MessageCatalog.ButtonTextYes.GetLabel(),
                        MessageCatalog.ButtonTextNo.GetLabel());
                // A dismissed dialog (no value) counts as No, so only an explicit Yes lets the
                // change through.
                if (!result.HasValue || (result.HasValue && result == MessageBoxCommands.MessageBoxResult.No))
                {
                    return false;
                }
            }

            return true;
        }

        public List<PluginWeb_Basepoint> Initialize()
        {
            return _instance.GetBasepoints();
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
