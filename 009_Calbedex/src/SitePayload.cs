/// <summary>
/// Request to the platform's API that is answered with a LanguageSettings.
/// </summary>
internal sealed class SitePayload : EntityBase<LanguageSettings>
{
    public long ProjectID;
}
