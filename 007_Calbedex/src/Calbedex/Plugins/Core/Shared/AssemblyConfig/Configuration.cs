/*
 * Maps a configuration element without a namespace, holding its single runtime child.
 */
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [XmlRoot(ElementName = "configuration")]
    public class Configuration
    {
        [System.Xml.Serialization.XmlElement(ElementName = "runtime")]
        public Runtime Runtime { get; set; }
    }
}
