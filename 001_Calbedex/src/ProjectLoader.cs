/// <summary>
/// Adds no members; its behavior comes from ValidatorBase over ContentNode.
/// </summary>
internal sealed class ProjectLoader : ValidatorBase<ContentNode>
{
}
