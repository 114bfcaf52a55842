/*
 * Splits comment commands between two collaborators. Showing and adding box comments goes to the
 * CommentHost. File selection and the location model go to the IBoxCommentEditor, which also
 * decides whether adding is allowed.
 */
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments;

[ExportedCommands]
internal class CommentServiceCommands : AbstractServiceCommand, IBoxCommentPresenter
{
    private readonly CommentHost _host;
    /// <summary>
    /// This field can be reassigned after construction, and every editor call uses whatever it
    /// holds at that moment.
    /// </summary>
    internal IBoxCommentEditor CommentCommands;

    internal CommentServiceCommands(IBoxCommentEditor commands, CommentHost host)
        : base(host)
    {
        CommentCommands = commands;
        _host = host;
    }

    public override string CommandsNamespace => "CommentCommands";

    public void BoxCommentShow(BuildingModelId commentID)
    {
        _host.BoxCommentShow(commentID);
    }

    public void BoxCommentAdd()
    {
        // When CanCreate returns false, the call does nothing and tells the caller nothing.
        if (CommentCommands.CanCreate())
        {
            _host.BoxCommentAdd();
        }
    }

    public void SelectFile(string drawingId)
    {
        CommentCommands.SelectFile(drawingId);
    }

    public void SelectModel(BoxCommentLocationModel model)
    {
        CommentCommands.SelectModel(model);
    }

    public BoxCommentLocationModel GetModel()
    {
        return CommentCommands.GetModel();
    }
}
