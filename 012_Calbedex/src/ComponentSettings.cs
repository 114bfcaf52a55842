/// <summary>
/// Describes one named, versioned component with bounds metadata and value constraints.
/// </summary>
internal sealed class ComponentSettings
{
    public string Name;
    public string Type;
    public string Version;
    public BoundsSettings Metadata;
    public ValueSpec ValueSpec;
}
