/*
 * Maps an assemblyBinding element in the asm.v1 namespace for XmlSerializer, collecting each
 * dependentAssembly child element into one list entry in document order.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [XmlRoot(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class AssemblyBinding
    {
        [System.Xml.Serialization.XmlElement(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public List<DependentAssembly> DependentAssembly { get; set; }
    }
}
