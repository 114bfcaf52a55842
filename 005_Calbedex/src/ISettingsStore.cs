/// <summary>
/// Applies settings changes and removes settings by string key.
/// </summary>
internal interface ISettingsStore
{
    void Apply(SettingsChange change);
    void Remove(string key);
}
