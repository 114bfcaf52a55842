/*
 * One dependentAssembly element, pairing the identity of an assembly with its redirect. Each child
 * is a single object, so only one identity and one redirect are mapped per entry.
 */
namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class DependentAssembly
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public AssemblyIdentity AssemblyIdentity { get; set; }
        /// <summary>
        /// Stays null when the entry has no bindingRedirect child.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public BindingRedirect BindingRedirect { get; set; }
    }
}
