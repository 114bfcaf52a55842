/*
 * Client service that only sets its namespace to "collab".
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
	public class CollabClientService : BaseClientService
	{
		public override string ClientServiceNamespace => "collab";
	}
}
