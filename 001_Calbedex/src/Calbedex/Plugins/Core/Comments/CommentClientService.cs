/*
 * Supplies "customCommand.comments" as this client service's namespace; everything else comes from
 * BaseClientService.
 */
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Shared.Services.Command;

namespace Calbedex.Plugins.Core.Comments
{
    internal class CommentClientService : BaseClientService
    {
        public override string ClientServiceNamespace => "customCommand.comments";
    }
}
