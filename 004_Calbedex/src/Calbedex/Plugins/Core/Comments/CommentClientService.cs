/*
 * Gives the base client service one fixed, constant namespace name.
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments
{
    class CommentClientService : BaseClientService
    {
        public override string ClientServiceNamespace => "OmniBcfGeneric";
    }
}
