/// <summary>
/// Named layer with a description and visibility and lock flags.
/// </summary>
internal sealed class LayerSettings
{
    public string Name;
    public string Description;
    public bool IsVisible;
    public bool IsLocked;
}
