using Calbedex.Plugins.Core.Comments.Models;

internal interface ILocationPicker
{
    void SelectFile(string path);
    void SelectModel(BoxCommentLocationModel model);
    BoxCommentLocationModel GetModel();
    string GetScreenShot();
    bool CanCreate();
}
