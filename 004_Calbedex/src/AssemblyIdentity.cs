/*
 * Maps an assemblyIdentity element in the asm.v1 namespace, so XmlSerializer reads and writes its
 * name and publicKeyToken attributes.
 */
using System.Xml.Serialization;

[XmlRoot(Namespace = "urn:schemas-microsoft-com:asm.v1", ElementName = "assemblyIdentity")]
public sealed class AssemblyIdentity {
  [XmlAttribute(AttributeName = "name")]
  public string Name { get; set; }
  [XmlAttribute(AttributeName = "publicKeyToken")]
  public string PublicKeyToken { get; set; }
}
