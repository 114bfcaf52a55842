using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
    /// <summary>
    /// Frontend Commands exposed to the web. Note that we use pluginWeb_.. 
    /// in class names and method names. 
    /// The Revit java script interface passes the name as is to Revit and it
    /// can then be used directly in javascript on the web front end.
    /// Reserving thePluginWeb_ prefix so we can easily find all the method names that
    /// are used on the web pages
    /// Mapped to pluginWeb API in the javascript on frontend
    /// </summary>
    [PluginComponent]
    class CollabShareCommands : AbstractCollabCommands
    {
        private readonly IShareHost _shareHost;

        internal CollabShareCommands(IShareHost host)
            : base(host)
        {
            _shareHost = host;
        }

        public override string CommandsNamespace => "collabShareCommands";

        /// <summary>
        /// Private members are still exposed by name to the web front end, so renaming them breaks
        /// the JavaScript callers.
        /// </summary>
        PluginWeb_ShareInitData GetShareInitData() { return _shareHost.GetShareInitData(); }

        /// <summary>
        /// Takes no input: the share commits the current model using host state rather than UI
        /// fields.
        /// </summary>
        PluginWeb_ShareCommitResult PluginWeb_CommitShare() { return _shareHost.PluginWeb_CommitShare(); }
    }
}
