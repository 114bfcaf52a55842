/*
 * The bindingRedirect element, keeping only its newVersion attribute. Other attributes on the
 * element are not mapped here.
 */
namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class BindingRedirect
    {
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "newVersion")]
        public string NewVersion { get; set; }
    }
}
