/// <summary>
/// Shows an existing box comment by its LongKey id, or adds a new one.
/// </summary>
internal interface IBoxCommentView
{
    void BoxCommentShow(LongKey commentId);
    void BoxCommentAdd();
}
