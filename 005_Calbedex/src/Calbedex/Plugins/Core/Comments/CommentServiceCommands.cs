using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments
{
    /// <summary>
    /// Selection and creation checks go through CommentCommands, while windows are opened through
    /// the host.
    /// </summary>
    [Frontend]
    class CommentServiceCommands : AbstractServiceCommand, ICommentBox
    {
        #region Readonly fields
        private readonly ICommentHost _host;

        #endregion

        #region Fields
        /// <summary>
        /// Unlike _host, this field is internal and not readonly, so other code can replace it
        /// after construction.
        /// </summary>
        internal IBoxCommentView CommentCommands;

        #endregion
        #region Initialisation

        internal CommentServiceCommands(IBoxCommentView commands, ICommentHost host) 
            : base(host)
        {
            CommentCommands = commands;
            _host = host;
        }
       
        #endregion

        #region Public Methods - API Used by JavaScript.
        public override string CommandsNamespace => "comments";
        /// <summary>
        /// Opens a comment for a given ID.
        /// </summary>
        /// <param name="commentID"></param>
        public void BoxCommentShow(EntityId commentID)
        {
            // The id goes to the host as given and is not checked here.
            _host.OpenBoxComment(commentID);
        }

        /// <summary>
        /// Adds a comment to the view if possible.
        /// </summary>
        public void BoxCommentAdd()
        {
            // When creation is not allowed, the call returns quietly and the page gets no error.
            if (!CommentCommands.CanCreate()) return;
            this._host.OpenCreateBoxComment();
        }

        /// <summary>
        /// Selects a file in the available fields modal window.
        /// </summary>
        /// <param name="drawingId">The id of the model document.</param>
        public void SelectFile(string drawingId)
        {
            CommentCommands.SelectFile(drawingId);
        }
        /// <summary>
        /// Selects an element to retrieve available fields.
        /// </summary>
        /// <param name="model">The element ids, and indication if the element should be associated to a component.</param>
        public void SelectModel(BoxCommentLocationModel model)
        {
            CommentCommands.SelectModel(model);
        }
        /// <summary>
        /// Gets everything in the selection.
        /// </summary>
        /// <returns>List of selected ids, and their name.</returns>
        public BoxCommentLocationModel GetModel()
        {
            // The model comes from CommentCommands, the same object that SelectModel stores into.
            return CommentCommands.GetModel();
        }


        #endregion
    }
}
