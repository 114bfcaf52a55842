using Calbedex.Plugins.Core.Shared.Services;


namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
    /// <summary>
    /// Client service implementation for the Collab features.
    /// </summary>
    public class CollabClientService : BaseClientService
    {
        /// <summary>
        /// Namespace under which this client service is exposed; a change must be matched on the
        /// web side.
        /// </summary>
        public override string ClientServiceNamespace => "collab";
    }
}
