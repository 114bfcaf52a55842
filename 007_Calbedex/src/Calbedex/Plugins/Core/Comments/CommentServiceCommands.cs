/*
 * Comment command group that splits its work between two objects. The plugin host opens comment
 * pages and threads, while the composer checks permissions and holds the selected file and
 * location model. GetModel returns whatever the composer last stored.
 */
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments;

[CommandGroup]
internal class CommentServiceCommands : AbstractServiceCommand, IBoxCommentHandler
{
    private readonly CommentsPluginBase _host;
    /// <summary>
    /// Internal and writable, so code in the assembly can replace the composer after construction.
    /// </summary>
    internal IBoxCommentComposer CommentCommands;

    internal CommentServiceCommands(IBoxCommentComposer commands, CommentsPluginBase host) : base(host)
    {
        CommentCommands = commands;
        _host = host;
    }

    public override string CommandsNamespace => "CommentServiceCommands";

    public void BoxCommentShow(EntityId commentID)
    {
        _host.OpenCommentPage(commentID);
    }

    public void BoxCommentAdd()
    {
        // When the composer refuses creation, the method returns silently, and no thread is opened
        // and no error is reported.
        if (!CommentCommands.CanCreate()) return;
        _host.OpenCommentThread();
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
