/*
 * Client service whose namespace is "colltwo", the same string the collab command sets return.
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
    public class CollabClientService : BaseClientService
    {
        public override string ClientServiceNamespace
        {
            get { return "colltwo"; }
        }
    }
}
