/*
 * Command group for collaboration deliveries that fetches delivery init data and commits a
 * delivery by forwarding both calls to the presenter passed to the constructor.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    using Calbedex.Plugins.Core.Collab.Infrastructure;

    [CommandGroup]
    internal class CollabDeliveryCommands : AbstractCollabCommands
    {
        /// <summary>
        /// Same host object handed to the base class; held here for the delivery calls below.
        /// </summary>
        private readonly PresenterBase _deliveryHost;

        internal CollabDeliveryCommands(PresenterBase host)
            : base(host)
        {
            this._deliveryHost = host;
        }

        public override string CommandsNamespace => ResourceStringLoader.LookupString(1372530738);

        private PluginWeb_DeliveryInitData GetDeliveryInitData()
        {
            return this._deliveryHost.GetDeliveryInitData();
        }

        /// <summary>
        /// Bundles the owning command set with commit data so Commit can forward it to the host
        /// later; both fields are read with no null check, so they must be set first.
        /// </summary>
        private sealed class CommitContext
        {
            public CollabDeliveryCommands owner;

            public PluginWeb_DeliveryCommitData commitData;

            internal PluginWeb_DeliveryCommitResult Commit()
            {
                return this.owner._deliveryHost.CommitDelivery(this.commitData);
            }
        }
    }
}
