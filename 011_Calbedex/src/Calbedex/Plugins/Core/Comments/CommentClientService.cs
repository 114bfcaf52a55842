/*
 * Registers a client service under the "BoxComment" namespace by inheriting BaseClientService and
 * overriding only the namespace name. It declares no other members, so all other behaviour comes
 * from the base class.
 */
using Calbedex.Plugins.Core.Aws;
using Calbedex.Plugins.Core.Comments.Creation.Models;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Comments.Services.Models;
using Calbedex.Plugins.Core.CalbedexCloud;
using Calbedex.Plugins.Core.FileRetrieval;
using Calbedex.Plugins.Core.FileRetrieval.Models;
using Calbedex.Plugins.Core.Forge;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Shared.Services.Models;
using Newtonsoft.Json;
using System.Web;
using static Calbedex.Plugins.Core.Comments.Models.BoxCommentLocationModel;
using static Calbedex.Plugins.Core.Comments.Models.BoxCommentReplyModel;

namespace Calbedex.Plugins.Core.Comments
{
    internal class CommentClientService : BaseClientService
    {
        /// <inheritdoc />
        public override string ClientServiceNamespace => "BoxComment";
    }
}
