/// <summary>
/// Refers to a localized string key, with an optional index that stays null when none is given.
/// </summary>
internal sealed class ElementReference
{
    public LocalizedStrings.StringKey Source;
    public int? Index;
}
