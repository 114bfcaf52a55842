using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.RPC;
using BoxCommentLocationModel = Calbedex.Plugins.Core.Comments.Models.BoxCommentLocationModel;

/// <summary>
/// GetScreenShot returns a string, unlike the byte arrays carried by FileBundle and ViewpointImage.
/// </summary>
internal interface IBoxCommentEditor
{
    void SelectFile(string path);
    void SelectModel(BoxCommentLocationModel model);
    BoxCommentLocationModel GetModel();
    string GetScreenShot();
    bool CanCreate();
}
