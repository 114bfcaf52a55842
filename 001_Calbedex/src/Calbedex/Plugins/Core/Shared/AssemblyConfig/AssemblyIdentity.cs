/*
 * The assemblyIdentity element. Both values are read from XML attributes rather than child
 * elements, and the element is matched only within the asm.v1 namespace.
 */
namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class AssemblyIdentity
    {
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "name")]
        public string Name { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "publicKeyToken")]
        public string PublicKeyToken { get; set; }
    }
}
