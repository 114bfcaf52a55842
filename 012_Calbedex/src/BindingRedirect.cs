using System.Xml.Serialization;

/// <summary>
/// An assembly binding redirect.
/// </summary>
[XmlRoot(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
public sealed class BindingRedirect
{
    /// <summary>
    /// The version to redirect to.
    /// </summary>
    [XmlAttribute(AttributeName = "newVersion")]
    public string NewVersion { get; set; }
}
