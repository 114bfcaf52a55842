/// <summary>
/// Response with nullable latest project ID and last project-open time.
/// </summary>
internal sealed class UserPreferences : ResponseBase
{
    public System.Nullable<long> LatestProjectID;
    public System.Nullable<System.DateTime> LastLogProjectOpen;
}
