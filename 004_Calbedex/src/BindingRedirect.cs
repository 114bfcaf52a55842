/*
 * Maps a bindingRedirect element and keeps its newVersion attribute as an unparsed string.
 */
using System.Xml.Serialization;

[XmlRoot(Namespace = "urn:schemas-microsoft-com:asm.v1", ElementName = "bindingRedirect")]
public sealed class BindingRedirect {
  [XmlAttribute(AttributeName = "newVersion")]
  public string NewVersion { get; set; }
}
