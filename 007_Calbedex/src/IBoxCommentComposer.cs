using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Comments.Models;

internal interface IBoxCommentComposer
{
    void SelectFile(string file);

    void SelectModel(BoxCommentLocationModel model);

    BoxCommentLocationModel GetModel();

    string GetScreenShot();

    bool CanCreate();
}
