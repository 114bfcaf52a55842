/*
 * Client service that identifies itself to the shared client-service base by one fixed namespace
 * string.
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.Infrastructure;

public class CollabClientService : BaseClientService
{
    public override string ClientServiceNamespace => "CollabClientService";
}
