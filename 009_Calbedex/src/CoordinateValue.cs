using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

internal sealed class CoordinateValue : ShapeBase
{
    public Vector2 Point;

    public CoordinateValue(Vector2 point)
    {
        this.Point = point;
    }

    public override string ToString()
    {
        string text = StringTable.Get(1874176720);
        string text2 = this.Point.X.ToString();
        string text3 = StringTable.Get(1874120500);
        string text4 = this.Point.Y.ToString();

        string result = text + text2 + text3 + text4;
        return result;
    }

    /// <summary>
    /// Despite the name, this translates the point by adding the given offset.
    /// </summary>
    public override void WriteElement(Vector2 point)
    {
        this.Point += point;
    }

    /// <summary>
    /// Scales the point by the factor, so 2.0 doubles both coordinates and a negative factor
    /// mirrors it through the origin.
    /// </summary>
    public override void WriteNumber(double factor)
    {
        this.Point *= factor;
    }

    public override void RotateAround(double angle, Vector2 center)
    {
        this.Point = this.Point.RotatedAround(angle, center);
    }

    /// <summary>
    /// A single point only widens the bounds; it contributes no vertices or indices to the
    /// geometry.
    /// </summary>
    public override void InitializeContext(BoundingBox bounds)
    {
        bounds.Expand(this.Point);
    }

    public override void Tessellate(ref List<Vector2> vertices, ref List<int> indices, BoundingBox bounds)
    {
    }

    public override XElement ToXElement(bool layers, int num = 5)
    {
        string text = ShapeBase.IndentString(num);
        // The layer attribute is emitted only when layers is true; a null entry in the content
        // array is skipped by XElement.
        XElement result = new XElement(StringTable.Get(1874187152), new object[]
        {
            new XAttribute(StringTable.Get(1874185174), this.Point.Format(text)),
            (!layers) ? null : new XAttribute(StringTable.Get(1874170387), this.Column.ToString())
        });
        return result;
    }

    /// <summary>
    /// Always reports invalid, whatever the point holds.
    /// </summary>
    [SpecialName]
    public override bool IsValid()
    {
        return false;
    }

    internal static CoordinateValue FromXml(XElement element)
    {
        // Throws if the expected attribute is missing, since Attribute then returns null; only the
        // point is read back, not the layer column written by ToXElement.
        CoordinateValue result = new CoordinateValue(Vector2.Parse(element.Attribute(StringTable.Get(1874185174)).Value));
        return result;
    }
}
