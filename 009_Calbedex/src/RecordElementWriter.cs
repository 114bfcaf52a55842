/*
 * Builds a door validation report's XML element by taking the element the base class makes from
 * root and adding the door count.
 */
using System.Xml.Linq;

internal sealed class RecordElementWriter : FileReference2
{
    private readonly int _doorCount;

    public RecordElementWriter(string xmlContent, int doorCount) : base(xmlContent)
    {
        _doorCount = doorCount;
    }

    public override string GetXmlName() => "Door Validation Report";

    public override string GetPathElementName() => "Door validation analytics results";

    public override XElement ToXml(Vector32 root)
    {
        var topicElement = base.ToXml(root);
        // SetAttributeValue replaces any existing DoorCount attribute rather than adding a second
        // one.
        topicElement.SetAttributeValue((XName)"DoorCount", _doorCount);
        return topicElement;
    }
}
