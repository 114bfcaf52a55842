/*
 * Names the client service implementation the collab plugin uses, through a fixed fully qualified
 * string.
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
    public class CollabClientService : BaseClientService
    {
        public override string ClientServiceNamespace =>
            "Calbedex.Plugins.Core.Collab.Implementations.CollabClientService";
    }
}
