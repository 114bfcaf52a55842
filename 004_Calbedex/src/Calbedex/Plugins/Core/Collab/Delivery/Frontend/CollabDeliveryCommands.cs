/*
 * Exposes delivery commands to the collaboration layer under a fixed namespace. Init data and
 * commits are forwarded to the DeliveryCommitHandler given at construction.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    [CollabFeature]
    internal class CollabDeliveryCommands : Calbedex.Plugins.Core.Collab.Infrastructure.AbstractCollabCommands
    {
        /// <summary>
        /// The same handler is also passed to the base class; this typed copy is kept so
        /// CreateInitData and Commit, which the base type does not offer, can be reached.
        /// </summary>
        private readonly DeliveryCommitHandler _deliveryHost;

        internal CollabDeliveryCommands(DeliveryCommitHandler host) : base(host)
        {
            _deliveryHost = host;
        }

        public override string CommandsNamespace
        {
            get
            {
                return StringTable.qlt(-1170368274);
            }
        }

        /// <summary>
        /// Builds nothing itself and returns whatever the handler's CreateInitData produces on each
        /// call.
        /// </summary>
        private PluginWeb_DeliveryInitData GetInitData()
        {
            return _deliveryHost.CreateInitData();
        }

        /// <summary>
        /// Pairs the owning commands object with the data to commit, so the commit can run later as
        /// a parameterless call through the owner's handler.
        /// </summary>
        private sealed class CommitRequest
        {
            public CollabDeliveryCommands Owner;

            public PluginWeb_DeliveryCommitData CommitData;

            internal PluginWeb_DeliveryCommitResult Commit()
            {
                return Owner._deliveryHost.Commit(CommitData);
            }
        }
    }
}
