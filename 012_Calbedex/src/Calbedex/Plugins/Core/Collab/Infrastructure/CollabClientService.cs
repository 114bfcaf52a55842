/*
 * Client service that reports "Collab" as its namespace; all other behaviour comes from
 * BaseClientService.
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
	public class CollabClientService : BaseClientService
	{
		public override string ClientServiceNamespace { get; } = "Collab";
	}
}
