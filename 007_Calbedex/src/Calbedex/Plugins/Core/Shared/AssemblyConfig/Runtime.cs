/*
 * Maps a runtime element without a namespace, whose assemblyBinding children must use the asm.v1
 * namespace to be collected into the list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [XmlRoot(ElementName = "runtime")]
    public class Runtime
    {
        [System.Xml.Serialization.XmlElement(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public List<AssemblyBinding> AssemblyBindings { get; set; }
    }
}
