/// <summary>
/// Request to the platform's API that is answered with a ProjectHolder.
/// </summary>
internal sealed class ProfileRequest : EntityBase<ProjectHolder>
{
}
