/// <summary>
/// Request to the platform's API that is answered with a UserGroupInfo.
/// </summary>
internal sealed class UserGroupDto : EntityBase<UserGroupInfo>
{
    public long ProjectId;
}
