/*
 * XmlSerializer maps a "root" element, gathering each repeated "configuration" child, with no
 * wrapper element, into the Configurations list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "root")]
public sealed class ConfigurationRoot
{
	private List<Configuration> configurations;

	[XmlElement(ElementName = "configuration")]
	public List<Configuration> Configurations
	{
		get
		{
			return configurations;
		}
		set
		{
			configurations = value;
		}
	}
}
