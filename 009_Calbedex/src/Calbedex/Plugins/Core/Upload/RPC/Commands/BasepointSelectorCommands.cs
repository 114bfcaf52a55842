namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.Upload.RPC.Models;

    using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

    /// <summary>
    /// Represent the basepoint commands.
    /// </summary>
    [RpcCommand]
    internal class BasepointSelectorCommands : PluginCommands, ICommitter<PluginWeb_Basepoint, List<PluginWeb_Basepoint>>
    {
        private readonly BasepointProvider _instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasepointSelectorCommands"/> class.
        /// </summary>
        /// <param name="instance">Service Window instance.</param>
        internal BasepointSelectorCommands(BasepointProvider instance)
        {
            _instance = instance;
        }

        /// <inheritdoc />
        public override string CommandsNamespace => "Calbedex.Plugins.Core.Upload.RPC.Commands";

        /// <summary>
        /// Provides the dialog with the basepoint.
        /// </summary>
        /// <param name="obj">The basepoint to be committed.</param>
        public void Commit(PluginWeb_Basepoint obj)
        {
            // Selects without validating; CanCommit holds the checks and the confirmation prompt.
            _instance.Select(obj);
        }

        /// <summary>
        /// Queries whether the user can proceed with commit.
        /// </summary>
        /// <param name="obj">The query data.</param>
        /// <returns><c>True</c> if there are valid list of basepoints, otherwise <c>false</c>.</returns>
        public bool CanCommit(PluginWeb_Basepoint obj)
        {
            // Rejects a missing or empty id before any lookup in the provider.
            if (obj == null || string.IsNullOrEmpty(obj.Id))
            {
                return false;
            }
            else if (!_instance.Contains(obj))
            {
                return false;
            }

            // Without a current basepoint the first selection is accepted with no prompt.
            var currentBasepoint = _instance.GetSelected();
            if (currentBasepoint != null)
            {
                // If a basepoint already in use check if it will change
                if (obj.Id != currentBasepoint.Id)
                {
                    // Asks for confirmation before replacing a basepoint already in use, which
                    // blocks until the user answers.
                    MessageBoxResult2? result = MessageBoxService.QueryChoice(
                        string.Empty,
                        MessageCatalog.MessageTemplate003.Render(),
                        MessageCatalog.MessageTemplate114.Render(),
                        MessageCatalog.MessageTemplate022.Render(),
                        MessageCatalog.MessageTemplate023.Render());
                    // A closed dialog with no result counts as No, so the selection is kept.
                    if (!result.HasValue || result.Value == MessageBoxResult2.No)
                    {
                        return false;
                    }
                }
            }

            // Reached when the id matches the current one or the user confirmed the change.
            return true;
        }

        /// <summary>
        /// Returns list of basepoints.
        /// </summary>
        /// <returns>List of basepoints.</returns>
        public List<PluginWeb_Basepoint> Initialize()
        {
            return _instance.GetAll();
        }

        /// <summary>
        /// Gets CurrentBasepoint.
        /// </summary>
        /// <returns>The Current Basepoint.</returns>
        public PluginWeb_Basepoint GetCurrentBasepoint()
        {
            return _instance.GetSelected();
        }

        /// <summary>
        /// Gets LastUploadedBasepoint.
        /// </summary>
        /// <returns>The last uploaded Basepoint.</returns>
        public PluginWeb_Basepoint GetLastUploadedBasepoint()
        {
            // The default basepoint is returned as the last uploaded one.
            return _instance.GetDefault();
        }
    }
}
