/*
 * A shape made of a start, a control and an end point that moves and rotates as a whole. It
 * contributes nothing to context setup or tessellation. It converts to and from a delimited string
 * and an XML element, and its Column starts at -1.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class TriplePointEntry : ShapeBase
{
    public Vector2 Start;
    public Vector2 Control;
    public Vector2 End;

    public TriplePointEntry(Vector2 start, Vector2 control, Vector2 end)
    {
        Start = start;
        Control = control;
        End = end;
        // In PrintLayout such a shape is drawn only if some block has index -1.
        Column = -1;
    }

    public override string ToString()
    {
        // String-table pieces alternate with the six coordinates, each formatted with
        // Cultures.Numbers.
        string[] str = new string[12]
        {
            StringTable.kjf(1874175966),
            Start.X.ToString(Cultures.Numbers),
            StringTable.kjf(1874120500),
            Start.Y.ToString(Cultures.Numbers),
            StringTable.kjf(1874120500),
            Control.X.ToString(Cultures.Numbers),
            StringTable.kjf(1874120500),
            Control.Y.ToString(Cultures.Numbers),
            StringTable.kjf(1874120500),
            End.X.ToString(Cultures.Numbers),
            StringTable.kjf(1874120500),
            End.Y.ToString(Cultures.Numbers)
        };
        return string.Concat(str);
    }

    /// <summary>
    /// All three points move with the offset, and scaling leaves all points as they are.
    /// </summary>
    public override void WriteElement(Vector2 offset)
    {
        Start += offset;
        Control += offset;
        End += offset;
    }

    public override void WriteNumber(double scale)
    {
    }

    public override void RotateAround(double angle, Vector2 center)
    {
        Start = Start.RotatedAround(angle, center);
        Control = Control.RotatedAround(angle, center);
        End = End.RotatedAround(angle, center);
    }

    public override void InitializeContext(BoundingBox bounds)
    {
    }

    /// <summary>
    /// Tessellation adds no points or indices, so the shape contributes no geometry to those lists.
    /// </summary>
    public override void Tessellate(ref List<Vector2> points, ref List<int> indices, BoundingBox bounds)
    {
    }

    /// <summary>
    /// vs[0] is skipped, and the six coordinates are read from vs[1] to vs[6] in the order ToString
    /// writes them. Fewer than seven entries or an unparsable number throws.
    /// </summary>
    public static TriplePointEntry FromStrings(string[] vs)
    {
        return new TriplePointEntry(
            new Vector2(double.Parse(vs[1], Cultures.Numbers), double.Parse(vs[2], Cultures.Numbers)),
            new Vector2(double.Parse(vs[3], Cultures.Numbers), double.Parse(vs[4], Cultures.Numbers)),
            new Vector2(double.Parse(vs[5], Cultures.Numbers), double.Parse(vs[6], Cultures.Numbers)));
    }

    public override XElement ToXElement(bool writeIndex, int numDigits = 5)
    {
        string text = ShapeBase.IndentString(numDigits);
        // When writeIndex is false the null argument is ignored by XElement, so no index attribute
        // appears.
        return new XElement(StringTable.kjf(1874175955), new XAttribute(StringTable.kjf(1874088733), Start.Format(text)), new XAttribute(StringTable.kjf(1874116868), Control.Format(text)), new XAttribute(StringTable.kjf(1874175945), End.Format(text)), writeIndex ? new XAttribute(StringTable.kjf(1874170387), Column.ToString()) : null);
    }

    public override bool IsValid() => true;

    /// <summary>
    /// The index attribute is not read, so Column is -1 after a round trip. A missing point
    /// attribute throws on .Value.
    /// </summary>
    internal static TriplePointEntry FromXml(XElement element)
    {
        return new TriplePointEntry(
            Vector2.Parse(element.Attribute(StringTable.kjf(1874088733)).Value),
            Vector2.Parse(element.Attribute(StringTable.kjf(1874116868)).Value),
            Vector2.Parse(element.Attribute(StringTable.kjf(1874175945)).Value));
    }
}
