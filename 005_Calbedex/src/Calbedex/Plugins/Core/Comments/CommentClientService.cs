/*
 * A client service whose only member sets its namespace to "comments".
 */
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments
{
    class CommentClientService : BaseClientService
    {
        #region Path

        public override string ClientServiceNamespace => "comments";

        #endregion
    }
}
