/// <summary>
/// Settings container; all values are plain fields with no validation, and only ExtraElements
/// starts non-null.
/// </summary>
public sealed class PluginConfig : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    private string _displayName;
    private System.Guid _identifier;
    private System.Collections.Generic.List<PluginData> _entries;
    private System.Collections.Generic.List<ProjectDataRecord> _descriptors;
    private System.Collections.Generic.List<PluginOptions> _tags;
    private Vector32 _configuration;
    private System.Collections.Generic.List<System.Xml.Linq.XElement> _extraElements = new();

    public string DisplayName
    {
        get => _displayName;
        set => _displayName = value;
    }

    public System.Guid GetIdentifier() => _identifier;

    public void SetIdentifier(System.Guid value) => _identifier = value;

    public System.Collections.Generic.List<PluginData> GetEntries() => _entries;

    public void SetEntries(System.Collections.Generic.List<PluginData> value) => _entries = value;

    public System.Collections.Generic.List<ProjectDataRecord> GetDescriptors() => _descriptors;

    public void SetDescriptors(System.Collections.Generic.List<ProjectDataRecord> value) => _descriptors = value;

    public System.Collections.Generic.List<PluginOptions> GetTags() => _tags;

    public void SetTags(System.Collections.Generic.List<PluginOptions> value) => _tags = value;

    public System.Collections.Generic.List<System.Xml.Linq.XElement> ExtraElements
    {
        get => _extraElements;
        set => _extraElements = value;
    }

    public Vector32 GetConfiguration() => _configuration;

    public void SetConfiguration(Vector32 value) => _configuration = value;
}
