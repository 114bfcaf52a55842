/*
 * Maps a bindingRedirect element for XmlSerializer, keeping only its newVersion attribute as an
 * unparsed string.
 */
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    [System.Xml.Serialization.XmlRoot(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class BindingRedirect
    {
        [System.Xml.Serialization.XmlAttribute(AttributeName = "newVersion")]
        public string NewVersion { get; set; }
    }
}
