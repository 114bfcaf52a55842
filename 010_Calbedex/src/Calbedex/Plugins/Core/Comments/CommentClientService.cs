/*
 * Supplies the base client service with the namespace name CommentClientService.
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments;

internal class CommentClientService : BaseClientService
{
    public override string ClientServiceNamespace => "CommentClientService";
}
