/// <summary>
/// Shows a box comment for an entity ID, or adds one through a call with no arguments.
/// </summary>
internal interface IBoxComment
{
    void BoxCommentShow(EntityId id);
    void BoxCommentAdd();
}
