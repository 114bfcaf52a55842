/// <summary>
/// Single accessor that returns a settings source.
/// </summary>
internal interface ISettingsSource
{
    bec GetSettingsSource();
}
