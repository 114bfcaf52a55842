using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ICommentBox
{
    void BoxCommentShow(EntityId id);
    void BoxCommentAdd();
}
