/*
 * The runtime element. It can hold several assemblyBinding elements, which are collected into one
 * list.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "runtime")]
    public class Runtime
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public List<AssemblyBinding> AssemblyBindings { get; set; }
    }
}
