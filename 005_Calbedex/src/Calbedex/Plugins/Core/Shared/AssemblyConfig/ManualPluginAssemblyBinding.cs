/*
 * Maps the runtime assembly-binding section of .NET configuration XML onto classes for
 * XmlSerializer. Root holds any number of configuration elements. Each has a runtime element,
 * whose assemblyBinding lists hold dependentAssembly entries. Each entry pairs an assemblyIdentity
 * (name and public key token) with a bindingRedirect target version. Elements from assemblyBinding
 * downward bind only under the urn:schemas-microsoft-com:asm.v1 namespace, while root,
 * configuration and runtime are matched with no namespace.
 */
namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class AssemblyBinding
    {
        [XmlElement(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public List<DependentAssembly> DependentAssembly { get; set; }
    }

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
        /// Only newVersion is mapped, so other redirect attributes such as oldVersion are skipped
        /// when reading and are not written back on serialization.
        /// </summary>
        [XmlAttribute(AttributeName = "newVersion")]
        public string NewVersion { get; set; }
    }

    [XmlRoot(ElementName = "configuration")]
    public class Configuration
    {
        [XmlElement(ElementName = "runtime")]
        public Runtime Runtime { get; set; }
    }

    [XmlRoot(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class DependentAssembly
    {
        [XmlElement(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public AssemblyIdentity AssemblyIdentity { get; set; }

        [XmlElement(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public BindingRedirect BindingRedirect { get; set; }
    }

    [XmlRoot(ElementName = "root")]
    public class Root
    {
        [XmlElement(ElementName = "configuration")]
        public List<Configuration> Configuration { get; set; }
    }

    [XmlRoot(ElementName = "runtime")]
    public class Runtime
    {
        /// <summary>
        /// XmlElement on a list makes each assemblyBinding a direct repeated child of runtime, with
        /// no wrapping element around the collection.
        /// </summary>
        [XmlElement(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public List<AssemblyBinding> AssemblyBindings { get; set; }
    }
}
