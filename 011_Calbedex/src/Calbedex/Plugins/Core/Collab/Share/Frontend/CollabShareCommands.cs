/*
 * Command group in the "SHARE" namespace that reads share data from its ShareHost; the base class
 * keeps the same host for closing windows.
 */
using System.Windows;
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
    [CommandGroup]
    internal class CollabShareCommands : AbstractCollabCommands
    {
        private readonly ShareHost _shareHost;

        internal CollabShareCommands(ShareHost host) : base(host)
        {
            this._shareHost = host;
        }

        public override string CommandsNamespace => "SHARE";

        /// <summary>
        /// Delegates to the host without caching, so each call returns the host's current init
        /// data.
        /// </summary>
        private PluginWeb_ShareInitData GetShareDataForActiveContext()
        {
            return this._shareHost.GetShareInitData();
        }

        /// <summary>
        /// The commit result also comes from the host rather than being built here.
        /// </summary>
        private PluginWeb_ShareCommitResult GetShareCommitResult()
        {
            return this._shareHost.GetShareCommitResult();
        }
    }
}
