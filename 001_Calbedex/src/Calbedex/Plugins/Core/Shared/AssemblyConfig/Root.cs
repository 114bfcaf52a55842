/*
 * The outer root element, whose configuration children each become one item in the list.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "root")]
    public class Root
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "configuration")]
        public List<Configuration> Configuration { get; set; }
    }
}
