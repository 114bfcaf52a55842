/*
 * Serves comment calls from JavaScript under the CommentCommands namespace by splitting them
 * between two objects: the location picker handles file and model selection and the
 * create-permission check, while the CommentsFeature host opens the comment dialog or panel.
 */
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Resources;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments;

/// <summary>
///     Contains commands that can be invoked from javascript using ServiceCommunication.InvokeMethod("CommentCommands","Command")
/// </summary>
[RpcCommand]
internal class CommentServiceCommands(ILocationPicker commands, CommentsFeature host)
    : AbstractServiceCommand(host), IBoxCommentService
{
    internal ILocationPicker CommentCommands = commands;

    private readonly CommentsFeature _host = host;

    public override string CommandsNamespace => ClientCommandsNameSpaces.CommentCommands;

    public void BoxCommentShow(Identifier2 commentID)
    {
        _host.ShowCommentDialog(commentID);
    }

    public void BoxCommentAdd()
    {
        // When the picker reports that a comment cannot be created, the method returns silently,
        // so the caller gets no error and no panel opens.
        if (!CommentCommands.CanCreate()) return;

        _host.ShowCommentPanel();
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
