internal interface ICommentLocationPicker
{
    void SelectFile(string fileId);
    void SelectModel(Calbedex.Plugins.Core.Comments.Models.BoxCommentLocationModel model);
    Calbedex.Plugins.Core.Comments.Models.BoxCommentLocationModel GetModel();
    string GetScreenShot();
    bool CanCreate();
}
