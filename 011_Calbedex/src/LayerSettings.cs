/// <summary>
/// Layer name, code and colour, together with its project settings and project entry.
/// </summary>
internal sealed class LayerSettings
{
    public string LayerName;
    public string LayerCode;
    public string LayerColor;
    public ProjectSettings Settings;
    public ProjectEntry Details;
}
