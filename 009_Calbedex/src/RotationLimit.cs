/*
 * Describes a rotation by origin, axis and angle, checks all three in the constructor and writes
 * them as attributes of an XML element.
 */
using System;
using System.Xml.Linq;

internal sealed class RotationLimit : ElementNode
{
    private readonly Vector32 origin;
    private readonly Vector32 axis;
    private readonly double angle;

    public RotationLimit(Vector32 origin, Vector32 axis, double angle)
    {
        // The origin is refused when IsNonFinite returns false, and the message is formatted with
        // the origin's attribute name and value.
        if (!origin.IsNonFinite())
            throw new ArgumentException(string.Format(StringTable.Get(1874093780), StringTable.Get(1874093805), origin));

        // The axis must pass the same IsNonFinite test, must not equal Vector32.Zero() and may
        // have no negative component; for example, (0, 0, -1) is refused on its Z.
        if (!axis.IsNonFinite() || axis == Vector32.Zero() || HasNegativeComponent(axis))
            throw new ArgumentException(string.Format(StringTable.Get(1874093780), StringTable.Get(1874093792), axis));

        // Both bounds are inclusive: -360 and 360 pass, while 360.5 throws.
        if (angle < -360d || angle > 360d)
            throw new ArgumentException(StringTable.Get(1874093717));

        this.origin = origin;
        this.axis = axis;
        this.angle = angle;
    }

    private bool HasNegativeComponent(Vector32 vector)
    {
        return vector.X < 0d || vector.Y < 0d || vector.Z < 0d;
    }

    public override string GetElementName()
    {
        return StringTable.Get(1874093749);
    }

    public override XElement ToXml()
    {
        XElement element = base.ToXml();
        // The vectors are written as their string form, and the double angle is written through
        // LINQ to XML's culture-independent conversion.
        element.SetAttributeValue(StringTable.Get(1874093805), origin);
        element.SetAttributeValue(StringTable.Get(1874093792), axis);
        element.SetAttributeValue(StringTable.Get(1874088324), angle);
        return element;
    }
}
