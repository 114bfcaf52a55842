/*
 * The assemblyBinding element, in the asm.v1 namespace, holding the dependentAssembly entries for
 * XmlSerializer.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class AssemblyBinding
    {
        /// <summary>
        /// XmlElement on a list gives repeated sibling elements with no wrapping element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public List<DependentAssembly> DependentAssembly { get; set; }
    }
}
