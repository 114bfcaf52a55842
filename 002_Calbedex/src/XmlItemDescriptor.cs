/*
 * An XmlFile with a fixed output file name and its element taken unchanged from the base.
 */
using System.Xml.Linq;

#pragma warning disable CS1591

internal sealed class XmlItemDescriptor : XmlFile
{
    public override string GetFileName() { return "OUTPUT.XML"; }

    public override XElement GetElement()
    {
        return base.GetElement();
    }
}
