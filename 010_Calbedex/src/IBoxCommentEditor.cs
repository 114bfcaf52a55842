/*
 * Selects a file or location model for a comment, returns that model and a screenshot string, and
 * reports whether creation is allowed.
 */
using Calbedex.Plugins.Core.Comments.Models;

internal interface IBoxCommentEditor
{
    void SelectFile(string path);
    void SelectModel(BoxCommentLocationModel model);
    BoxCommentLocationModel GetModel();
    string GetScreenShot();
    bool CanCreate();
}
