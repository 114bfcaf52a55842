using System.Web.UI.HtmlControls;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Comments.Creation.Models;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Comments.Services.Models;
using Calbedex.Plugins.Core.Shared;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Shared.Services.Models;
using WinFormsApp = System.Windows.Forms.Application;

namespace Calbedex.Plugins.Core.Comments
{
    /// <summary>
    /// Specific service commands for use with the comments web client work.
    /// It is passed commands for certain roles on creation.
    /// </summary>
    [CommandGroup]
    internal class CommentServiceCommands : AbstractServiceCommand, IBoxCommentServiceCommands
    {
        /// <summary>
        /// Interface for the concept of a command host - can be used for service
        /// commands to provide commands with shared state etc.
        /// </summary>
        private readonly ICommentServiceCommandHost _host;

        /// <summary>
        /// Gets the namespace of the commands for this service.
        /// </summary>
        public override string CommandsNamespace => "Comment";

        /// <summary>
        /// The role commands.
        /// </summary>
        internal ICommentCommands CommentCommands;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="commands">The role commands.</param>
        /// <param name="host">The host.</param>
        internal CommentServiceCommands(ICommentCommands commands, ICommentServiceCommandHost host) : base(host)
        {
            // The role commands gate creation and carry the selection calls, while the host
            // performs the actual show and add operations.
            CommentCommands = commands;
            _host = host;
        }

        /// <summary>
        /// Shows one or multiple box comments.
        /// </summary>
        /// <param name="commentID">The comment(s) to show.</param>
        public void BoxCommentShow(EntityId commentID)
        {
            // A single id parameter is passed to the host, which decides whether one or several
            // comments are shown.
            _host.ShowBoxComments(commentID);
        }

        /// <summary>
        /// Adds a box comment.
        /// </summary>
        public void BoxCommentAdd()
        {
            // Creation is silently skipped when the role disallows it, so the web client gets no
            // error or feedback.
            if (!CommentCommands.CanCreate())
            {
                return;
            }
            _host.AddBoxComment();
        }

        /// <summary>
        /// Selects a file.
        /// </summary>
        /// <param name="drawingId">The drawing ID of the file to select.</param>
        public void SelectFile(string drawingId)
        {
            // The drawing id string is forwarded unchanged; any parsing happens in the role
            // commands.
            CommentCommands.SelectFile(drawingId);
        }

        /// <summary>
        /// Selects a model.
        /// </summary>
        /// <param name="model">The model to select.</param>
        public void SelectModel(BoxCommentLocationModel model)
        {
            // Selection and retrieval of the location model both go through the role commands
            // rather than the host.
            CommentCommands.SelectModel(model);
        }

        /// <summary>
        /// Gets a model.
        /// </summary>
        /// <returns>The model.</returns>
        public BoxCommentLocationModel GetModel()
        {
            return CommentCommands.GetModel();
        }
    }
}
