/*
 * Client service for collab that places its commands in the "SHARE" namespace, the same one the
 * collab command groups use.
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
    public class CollabClientService : BaseClientService
    {
        /// <summary>
        /// Namespace for client-service commands.
        /// </summary>
        public override string ClientServiceNamespace => "SHARE";
    }
}
