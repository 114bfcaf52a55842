using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Root element of a configuration file.
/// </summary>
[XmlRoot(ElementName = "root")]
public sealed class ConfigurationRoot
{
    /// <summary>
    /// The configuration sections.
    /// </summary>
    [XmlElement(ElementName = "configuration")]
    public List<ConfigurationSection> Configurations { get; set; }
}
