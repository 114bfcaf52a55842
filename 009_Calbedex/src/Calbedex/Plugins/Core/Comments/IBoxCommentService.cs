using Calbedex.Plugins.Core.Comments.Models;

namespace Calbedex.Plugins.Core.Comments;

/// <summary>
/// The comment panel's calls that CommentServiceCommands serves.
/// </summary>
internal interface IBoxCommentService
{
    void BoxCommentShow(Identifier2 commentID);

    void BoxCommentAdd();

    void SelectFile(string drawingId);

    void SelectModel(BoxCommentLocationModel model);

    BoxCommentLocationModel GetModel();
}
