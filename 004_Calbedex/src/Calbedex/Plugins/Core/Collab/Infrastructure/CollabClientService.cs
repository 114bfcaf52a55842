/*
 * Adds nothing to BaseClientService except the namespace string "collabClientService".
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.Infrastructure;

public class CollabClientService : BaseClientService
{
    public override string ClientServiceNamespace => "collabClientService";
}
