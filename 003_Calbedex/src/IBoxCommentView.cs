using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.RPC;

internal interface IBoxCommentView
{
    void BoxCommentShow(EntityId id);
    void BoxCommentAdd();
}
