/*
 * Maps the runtime binding-redirect section of .NET configuration XML onto classes for
 * XmlSerializer. The path runs Root, then its configuration list, then runtime, then the
 * assemblyBinding list, then the dependentAssembly list, and each entry holds one assemblyIdentity
 * and one bindingRedirect. The configuration and runtime elements have no namespace, while
 * assemblyBinding and everything under it are qualified with the asm.v1 namespace.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [XmlRoot(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class AssemblyBinding
    {
        /// <summary>
        /// Repeated dependentAssembly elements under one assemblyBinding are collected into this
        /// list.
        /// </summary>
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
        /// Only newVersion is mapped, so when deserializing, any other attribute on bindingRedirect
        /// is skipped.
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

    /// <summary>
    /// The root element is named root and may hold several configuration elements, each read into
    /// its own list entry.
    /// </summary>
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
        /// The namespace has to be given here because assemblyBinding sits inside the unqualified
        /// runtime element. Without it, the serializer would not match the element.
        /// </summary>
        [XmlElement(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public List<AssemblyBinding> AssemblyBindings { get; set; }
    }
}
