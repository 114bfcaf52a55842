/// <summary>
/// Contract for showing an entity's box comments and adding one.
/// </summary>
internal interface IBoxCommentView
{
    void BoxCommentShow(EntityId entityId);
    void BoxCommentAdd();
}
