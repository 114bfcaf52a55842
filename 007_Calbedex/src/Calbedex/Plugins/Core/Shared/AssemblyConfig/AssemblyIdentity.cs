/*
 * Maps an assemblyIdentity element for XmlSerializer, reading its name and publicKeyToken
 * attributes as plain strings with no parsing or validation.
 */
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [XmlRoot(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class AssemblyIdentity
    {
        [System.Xml.Serialization.XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "publicKeyToken")]
        public string PublicKeyToken { get; set; }
    }
}
