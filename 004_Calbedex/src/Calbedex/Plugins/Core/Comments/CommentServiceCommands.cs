/*
 * Exposes comment actions as host commands, splitting the work between the host panel and a
 * CommandSet. Showing a comment and opening the add dialog go to the panel. File selection and
 * reading or writing the location model go to the command set. Adding is guarded: the dialog opens
 * only when the command set reports that creation is allowed, otherwise the call returns silently.
 */
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments
{
    [CollabFeature]
    class CommentServiceCommands : AbstractServiceCommand, ICommentBox
    {
        private readonly PageAwarePanelBase _host;

        /// <summary>
        /// Internal and not readonly, so other code in the assembly can replace the command set
        /// after construction.
        /// </summary>
        internal CommandSet CommentCommands;

        internal CommentServiceCommands(CommandSet commands, PageAwarePanelBase host) : base(host)
        {
            CommentCommands = commands;

            // The same panel is also passed to the base constructor; this field keeps the typed
            // reference needed for the panel-specific calls.
            _host = host;
        }

        public override string CommandsNamespace
        {
            get
            {
                return "File::\"Comment.cs\".Line(24)" + "." + "Comments";
            }
        }

        public void BoxCommentShow(EntityId commentID)
        {
            _host.OpenCommentUrl(commentID);
        }

        public void BoxCommentAdd()
        {
            if (!CommentCommands.CanCreate())
                return;
            _host.ShowCommentsDialog();
        }

        public void SelectFile(string drawingId)
        {
            CommentCommands.SelectFile(drawingId);
        }

        public void SelectModel(BoxCommentLocationModel model)
        {
            CommentCommands.SelectModel(model);
        }

        /// <summary>
        /// Returns whatever the command set currently holds, so it pairs with SelectModel for a
        /// round trip.
        /// </summary>
        public BoxCommentLocationModel GetModel()
        {
            return CommentCommands.GetModel();
        }
    }
}
