/// <summary>
/// Shows the comments for a clash test given its id, or adds a comment.
/// </summary>
internal interface IBoxCommentHandler
{
    void BoxCommentShow(EntityId clashTestId);

    void BoxCommentAdd();
}
