using System;
using System.Collections.Generic;
using System.ComponentModel;

internal interface IBoxCommentPresenter
{
    void BoxCommentShow(Identifier2 id);

    void BoxCommentAdd();
}
