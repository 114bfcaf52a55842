/*
 * Represents a rectangular link region with an action type and a target string; for GoTo links the
 * target also encodes a destination point, which is parsed into Destination. Links are read either
 * from a split text line through Parse or from an XML element through FromXml, and written by
 * ToXElement with the same attribute keys that FromXml reads. The translate, scale and rotate
 * overrides move the rectangle, and they move the destination only for GoTo. ToXElement rebuilds a
 * GoTo target from the current destination, so these moves carry into the output. Tessellation
 * adds no geometry.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

#endregion

internal sealed class LinkAnnotation : ShapeBase
{
    public Vector2 Origin;

    public double Width;

    public double Height;

    public string Target;

    public Vector2 Destination;

    public LinkActionType Action = LinkActionType.URI;

    public LinkAnnotation(Vector2 origin, double width, double height, LinkActionType action, string target)
    {
        Origin = origin;
        Width = width;
        Height = height;
        Action = action;
        if (action == LinkActionType.GoTo)
        {
            // The target is split on '/', and segments 1 and 2 are read as the destination's X and
            // Y, so a target like "p/10/20" gives Destination (10, 20). A target with fewer than
            // three segments throws.
            string[] parts = target.Split('/');
            double x = double.Parse(parts[1], Cultures.Numbers);
            double y = double.Parse(parts[2], Cultures.Numbers);
            Destination = new Vector2(x, y);
        }

        Target = target;
    }

    public static LinkAnnotation Parse(string line, string[] parts)
    {
        // IndexOf returns -1 when the marker is absent, so start becomes 0 and the whole line is
        // taken.
        int start = line.IndexOf(StringTable.kjf(1874077284)) + 1;
        string input = line.Substring(start);
        input = Glyph.ResolveEscapes(input, StringTable.kjf(1874176975));
        // parts[1] to parts[4] hold origin X, origin Y, width and height, and parts[5] holds the
        // action name. That name must match an enum member, or Enum.Parse throws.
        LinkActionType action = (LinkActionType)Enum.Parse(typeof(LinkActionType), parts[5]);
        if (action == LinkActionType.GoTo && string.IsNullOrEmpty(input))
        {
            // An empty GoTo target would give the constructor no destination segments to parse, so
            // such links are turned into Unsupported.
            action = LinkActionType.Unsupported;
        }

        return new LinkAnnotation(new Vector2(double.Parse(parts[1], Cultures.Numbers), double.Parse(parts[2], Cultures.Numbers)), double.Parse(parts[3], Cultures.Numbers), double.Parse(parts[4], Cultures.Numbers), action, input);
    }

    public override void WriteElement(Vector2 offset)
    {
        Origin += offset;
        if (Action != LinkActionType.GoTo)
        {
            return;
        }

        Destination += offset;
    }

    public override void WriteNumber(double factor)
    {
        Origin *= factor;
        Width *= factor;
        Height *= factor;
        if (Action != LinkActionType.GoTo)
        {
            return;
        }

        Destination *= factor;
    }

    public override void RotateAround(double angle, Vector2 center)
    {
        // The rectangle is rotated as four corners and replaced by their axis-aligned bounds. A
        // quarter turn of a 2 by 1 rectangle yields a 1 by 2 box; at other angles the box grows
        // larger than the original.
        Vector2 corner1 = Origin;
        Vector2 corner2 = new Vector2(Origin.X + Width, Origin.Y);
        Vector2 corner3 = new Vector2(Origin.X + Width, Origin.Y + Height);
        Vector2 corner4 = new Vector2(Origin.X, Origin.Y + Height);
        corner1 = corner1.RotatedAround(angle, center);
        corner2 = corner2.RotatedAround(angle, center);
        corner3 = corner3.RotatedAround(angle, center);
        corner4 = corner4.RotatedAround(angle, center);
        double minX = Math.Min(Math.Min(corner1.X, corner2.X), Math.Min(corner3.X, corner4.X));
        double minY = Math.Min(Math.Min(corner1.Y, corner2.Y), Math.Min(corner3.Y, corner4.Y));
        double maxX = Math.Max(Math.Max(corner1.X, corner2.X), Math.Max(corner3.X, corner4.X));
        double maxY = Math.Max(Math.Max(corner1.Y, corner2.Y), Math.Max(corner3.Y, corner4.Y));
        Origin = new Vector2(minX, minY);
        Width = maxX - minX;
        Height = maxY - minY;
        if (Action != LinkActionType.GoTo)
        {
            return;
        }

        Destination = Destination.RotatedAround(angle, center);
    }

    public override void InitializeContext(BoundingBox bounds)
    {
    }

    public override void Tessellate(ref List<Vector2> vertices, ref List<int> indices, BoundingBox bounds)
    {
    }

    public override XElement ToXElement(bool compact = false, int decimals = 5)
    {
        string text = ShapeBase.IndentString(decimals);
        if (Action == LinkActionType.GoTo)
        {
            string[] array = Target.Split('/');
            // Only the first '/' segment of the old target is kept. The coordinates come from
            // Destination, formatted with the decimals-based format, and Target itself is
            // overwritten.
            Target = array[0] + StringTable.kjf(1874119644) + Destination.X.ToString(text, Cultures.Numbers) + StringTable.kjf(1874119644) + Destination.Y.ToString(text, Cultures.Numbers);
        }

        return new XElement(StringTable.kjf(1874177333), new XAttribute(StringTable.kjf(1874187202), Origin.Format(text)), new XAttribute(StringTable.kjf(1874176704), Width.ToString(text, Cultures.Numbers)), new XAttribute(StringTable.kjf(1874176756), Height.ToString(text, Cultures.Numbers)), new XAttribute(StringTable.kjf(1874088644), Action.ToString()), new XAttribute(StringTable.kjf(1874177011), Target));
    }

    internal static LinkAnnotation FromXml(XElement element)
    {
        Vector2 origin = Vector2.Parse(element.Attribute(StringTable.kjf(1874187202)).Value);
        double width = double.Parse(element.Attribute(StringTable.kjf(1874176704)).Value, Cultures.Numbers);
        double height = double.Parse(element.Attribute(StringTable.kjf(1874176756)).Value, Cultures.Numbers);
        LinkActionType action = (LinkActionType)Enum.Parse(typeof(LinkActionType), element.Attribute(StringTable.kjf(1874088644)).Value);
        string value = element.Attribute(StringTable.kjf(1874177011)).Value;
        // The constructor parses the stored target again for GoTo links, so the destination
        // written by ToXElement is recovered.
        return new LinkAnnotation(origin, width, height, action, value);
    }

    [SpecialName]
    public override bool IsValid()
    {
        return true;
    }

    public enum LinkActionType
    {
        Unsupported,
        URI,
        GoTo,
        Launch,
        EmbeddedGoTo,
        RemoteGoTo
    }
}
