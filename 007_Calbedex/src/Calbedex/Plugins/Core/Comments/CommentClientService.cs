/*
 * Client service registered under its own fixed namespace string for comments.
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments;

internal class CommentClientService : BaseClientService
{
    public override string ClientServiceNamespace => "CommentClientService";
}
