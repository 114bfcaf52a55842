/*
 * Wraps a labelled byte payload as an element with no geometry: each transform and bounds call
 * does nothing and it adds no lines, yet HasContent reports true. In XML it is stored as a label
 * attribute and a Base64 attribute, plus the index when requested.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

public sealed class ShapeRecord : ElementBase
{
    public ShapeRecord(string imageType, byte[] imageData)
    {
        this.Label = imageType;
        this.Data = imageData;
        // The index starts at -1, and ToXml writes that value as it is when includeID is set.
        this.index = -1;
    }

    public override void AddPoint(Vector2 offset)
    {
    }

    public override void SetScale(double scale)
    {
    }

    public override void RotateAround(double angle, Vector2 center)
    {
    }

    public override void InitStyle(BoundingBox2 box)
    {
    }

    public override void Collect(ref List<Vector2> polyLines, ref List<int> lineTypes, BoundingBox2 box)
    {
    }

    public override bool HasContent
    {
        get
        {
            return true;
        }
    }

    public override XElement ToXml(bool includeID, int precision = 5)
    {
        object[] attributes = new object[3];
        // The label passes through DrawingConverter.ReplaceByPattern before it is written, while
        // FromXml reads it back unchanged; Description is never serialized.
        attributes[0] = new XAttribute((XName)ResourceStringLoader.LookupString(1372533673), DrawingConverter.ReplaceByPattern(this.Label, ResourceStringLoader.LookupString(1372551311)).ToString());
        attributes[1] = new XAttribute((XName)ResourceStringLoader.LookupString(1372570675), Convert.ToBase64String(this.Data));
        // The XElement constructor ignores a null entry, so the index attribute is simply left
        // out.
        attributes[2] = (includeID ? new XAttribute((XName)ResourceStringLoader.LookupString(1372481478), this.index.ToString()) : null);
        return new XElement((XName)ResourceStringLoader.LookupString(1372478443), attributes);
    }

    internal static ShapeRecord FromXml(XElement xml)
    {
        string value = xml.Attribute((XName)ResourceStringLoader.LookupString(1372533673)).Value;
        ShapeRecord result = new ShapeRecord(value, Convert.FromBase64String(xml.Attribute((XName)ResourceStringLoader.LookupString(1372570675)).Value));
        return result;
    }

    public string Label;

    public byte[] Data;

    public string Description;
}
