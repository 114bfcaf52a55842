/*
 * Top of the deserialized tree: root holds configuration elements, each with runtime,
 * assemblyBinding and dependentAssembly levels beneath.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [XmlRoot(ElementName = "root")]
    public class Root
    {
        [System.Xml.Serialization.XmlElement(ElementName = "configuration")]
        public List<Configuration> Configuration { get; set; }
    }
}
