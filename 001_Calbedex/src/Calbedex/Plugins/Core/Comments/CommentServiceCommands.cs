/*
 * Exposes comment actions as RPC commands under the "commentscommands" namespace. Showing or
 * adding a comment goes through the CommentsFeature host, which opens the matching window or page.
 * Selecting a file or model and reading the current model are forwarded unchanged to the
 * ICommentCreator.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Shared.Services.Command;
using Newtonsoft.Json.Linq;

namespace Calbedex.Plugins.Core.Comments
{
    [RpcCommand]
    internal class CommentServiceCommands : AbstractServiceCommand, IBoxCommentView
    {
        private readonly CommentsFeature _host;
        internal ICommentCreator CommentCommands;

        /// <summary>
        /// The host is passed to the base class and also kept here, because the show and add
        /// commands call it directly.
        /// </summary>
        internal CommentServiceCommands(ICommentCreator commands, CommentsFeature host) : base(host)
        {
            this.CommentCommands = commands;
            this._host = host;
        }

        public override string CommandsNamespace => "commentscommands";

        public void BoxCommentShow(LongKey commentID)
        {
            this._host.OpenCommentsWindow(commentID);
        }
        public void BoxCommentAdd()
        {
            // When creation is not allowed the command returns without showing anything and
            // without reporting the refusal to the caller.
            if (!CommentCommands.CanCreate()) return;

            this._host.ShowCommentsPage();
        }
        public void SelectFile(string drawingId)
        {
            this.CommentCommands.SelectFile(drawingId);
        }

        public void SelectModel(BoxCommentLocationModel model)
        {
            this.CommentCommands.SelectModel(model);
        }

        public BoxCommentLocationModel GetModel()
        {
            return this.CommentCommands.GetModel();
        }

    }

}
