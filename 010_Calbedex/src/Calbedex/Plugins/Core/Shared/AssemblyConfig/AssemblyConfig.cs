/*
 * Maps an XML document of assembly binding redirects onto plain classes for XmlSerializer. A root
 * element holds configuration elements, and each has a runtime element whose assemblyBinding lists
 * carry dependentAssembly entries. Each entry pairs an assemblyIdentity (name and publicKeyToken)
 * with a bindingRedirect (newVersion).
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [XmlRoot(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class AssemblyIdentity
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "publicKeyToken")]
        public string PublicKeyToken { get; set; }
    }

    [XmlRoot(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class BindingRedirect
    {
        /// <summary>
        /// Only newVersion is mapped here, and XmlSerializer skips attributes that have no matching
        /// property, so any other attribute on this element is ignored.
        /// </summary>
        [XmlAttribute(AttributeName = "newVersion")]
        public string NewVersion { get; set; }
    }

    [XmlRoot(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class DependentAssembly
    {
        [XmlElement(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public AssemblyIdentity AssemblyIdentity { get; set; }

        [XmlElement(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public BindingRedirect BindingRedirect { get; set; }
    }

    [XmlRoot(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class AssemblyBinding
    {
        [XmlElement(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public List<DependentAssembly> DependentAssembly { get; set; }
    }

    [XmlRoot(ElementName = "runtime")]
    public class Runtime
    {
        /// <summary>
        /// The urn:schemas-microsoft-com:asm.v1 namespace starts at this element. Root,
        /// configuration and runtime are read without a namespace, while assemblyBinding and
        /// everything inside it must carry asm.v1, or XmlSerializer will not match those elements
        /// and these properties are not filled.
        /// </summary>
        [XmlElement(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public List<AssemblyBinding> AssemblyBindings { get; set; }
    }

    [XmlRoot(ElementName = "configuration")]
    public class Configuration
    {
        [XmlElement(ElementName = "runtime")]
        public Runtime Runtime { get; set; }
    }

    [XmlRoot(ElementName = "root")]
    public class Root
    {
        [XmlElement(ElementName = "configuration")]
        public List<Configuration> Configuration { get; set; }
    }
}
