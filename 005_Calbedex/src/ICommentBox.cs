/// <summary>
/// Shows the comment box for an entity id or adds a new comment.
/// </summary>
internal interface ICommentBox
{
    void BoxCommentShow(EntityId id);
    void BoxCommentAdd();
}
