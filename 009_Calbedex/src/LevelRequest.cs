/// <summary>
/// Request to the platform's API that is answered with a UserPreferences.
/// </summary>
internal sealed class LevelRequest : EntityBase<UserPreferences>
{
}
