/*
 * Maps the runtime element and collects each assemblyBinding child from the asm.v1 namespace into
 * AssemblyBindings, with no wrapper element around the items.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "runtime")]
public sealed class RuntimeSection {
  [XmlElement(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
  public System.Collections.Generic.List<dje_zQ9AP57LPF3BKKADEFV739YXQFPD7GR7WQPEK9YX9_dortatix> AssemblyBindings { get; set; }
}
