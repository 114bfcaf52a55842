namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System;
    using System.Collections.Generic;
    using Calbedex.Plugins.Core.Upload.RPC.Models;
    using TalbeZa.Core.SharedCommands.MessageBoxCommands;

    /// <summary>
    /// RPC commands for selecting a PluginWeb_Basepoint.
    /// </summary>
    [PluginComponent]
    internal class BasepointSelectorCommands : PluginCommandGroup, ICommitHandler<PluginWeb_Basepoint, List<PluginWeb_Basepoint>>
    {
        private readonly IBasepointSelectorInstance _instance;

        /// <summary>
        /// The instance supplies the actual list, the current selection and the commit, and this
        /// class only relays to it, apart from the confirmation prompt.
        /// </summary>
        internal BasepointSelectorCommands(IBasepointSelectorInstance instance)
        {
            this._instance = instance;
        }

        /// <summary>
        /// Gets the commands namespace.
        /// </summary>
        /// <value>
        /// The commands namespace.
        /// </value>
        public override string CommandsNamespace => "uploadBasepointSelector";

        /// <summary>
        /// Commits the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        public void Commit(PluginWeb_Basepoint obj)
        {
            // No check happens here, so callers are expected to have passed CanCommit first.
            this._instance.Commit(obj);
        }

        /// <summary>
        /// Checks if we can commit.
        /// </summary>
        /// <param name="obj">The object.</param>
        public bool CanCommit(PluginWeb_Basepoint obj)
        {
            // A basepoint without an id cannot be compared or committed, so it is rejected before
            // any prompt appears.
            if (obj == null || string.IsNullOrEmpty(obj.Id))
            {
                return false;
            }

            // The instance's own rules run before the prompt, so the user is never asked to
            // confirm a choice that would be rejected anyway.
            if (!this._instance.CanCommit(obj))
            {
                return false;
            }

            // Check if this is a different basepoint than the currently selected one
            PluginWeb_Basepoint currentBasepoint = this._instance.GetCurrentBasepoint();
            // With no current basepoint, or with the same id chosen again, the method returns true
            // without asking.
            if (currentBasepoint != null && obj.Id != currentBasepoint.Id)
            {
                MessageBoxCommandResult? result = MessageBoxCommands.ShowMessageBox(
                    String.Empty,
                    Lang.Upload_Script_BasepointChangeWarning,
                    Lang.Upload_Script_BasepointChangeWarningDescription,
                    Lang.CreateBasepoint_Window_CreateBasepoints_Action,
                    Lang.Continue_cancel);

                // Return false if user cancels, true if they confirm
                if (!result.HasValue || result.Value == MessageBoxCommandResult.Result_Btn2)
                {
                    // A null result means the dialog closed without a button, and it is handled
                    // like a cancel. Only a button other than Result_Btn2 confirms the change.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public List<PluginWeb_Basepoint> Initialize()
        {
            // The list is returned as the instance built it, with no filtering or ordering applied
            // here.
            return this._instance.GetAvailableBasepoints();
        }

        /// <summary>
        /// Gets the current basepoint.
        /// </summary>
        public PluginWeb_Basepoint GetCurrentBasepoint()
        {
            return this._instance.GetCurrentBasepoint();
        }

        /// <summary>
        /// Gets the last uploaded basepoint.
        /// </summary>
        public PluginWeb_Basepoint GetLastUploadedBasepoint()
        {
            return this._instance.GetLastUploadedBasepoint();
        }
    }
}
