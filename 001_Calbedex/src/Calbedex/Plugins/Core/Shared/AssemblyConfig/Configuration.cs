/*
 * The configuration element, declared without a namespace, unlike the asm.v1 elements below it.
 */
namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "configuration")]
    public class Configuration
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "runtime")]
        public Runtime Runtime { get; set; }
    }
}
