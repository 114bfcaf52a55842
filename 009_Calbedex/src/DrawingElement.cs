/*
 * Tree of link annotations kept in drawing XML. Each node has an action kind, a label and a
 * coordinates string. Only GoTo nodes also hold a parsed point, which is moved, scaled and rotated
 * recursively and written back into the coordinates string on serialization.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class DrawingElement
{
    public string label;

    public string coordinates;

    public Vector2 point;

    public LinkAnnotation.LinkActionType kind;

    public List<DrawingElement> children = new List<DrawingElement>();

    public DrawingElement(LinkAnnotation.LinkActionType kind, string label, string coordinates)
    {
        this.kind = kind;
        this.label = label;
        // GoTo coordinates need at least three '/'-separated parts, the second and third being
        // invariant-culture numbers: "a/1.5/2" gives point (1.5, 2). Fewer parts or non-numbers
        // throw.
        if (kind == LinkAnnotation.LinkActionType.GoTo)
        {
            string[] parts = coordinates.Split('/');
            double x = double.Parse(parts[1], Cultures.Invariant);
            double y = double.Parse(parts[2], Cultures.Invariant);
            point = new Vector2(x, y);
        }
        this.coordinates = coordinates;
    }

    public static DrawingElement ParseElement(string[] fields, string line)
    {
        // If the marker is not found, IndexOf gives -1 and start becomes 0. Example: marker at
        // index 10 and fields[3] = "4" take the label from characters 11–14 and the target from
        // index 17 on.
        int start = line.IndexOf(StringTable.Get(1874077284)) + 1;
        string label = Glyph.ResolveEscapes(line.Substring(start, int.Parse(fields[3])), StringTable.Get(1874176975));
        string target = Glyph.ResolveEscapes(line.Substring(start + int.Parse(fields[3]) + 2), StringTable.Get(1874176975));
        var kind = (LinkAnnotation.LinkActionType)Enum.Parse(typeof(LinkAnnotation.LinkActionType), fields[2]);
        // A GoTo with an empty target is downgraded to Unsupported, because the constructor would
        // otherwise split the empty string and fail reading parts[1].
        if (kind == LinkAnnotation.LinkActionType.GoTo)
        {
            if (string.IsNullOrEmpty(target))
            {
                kind = LinkAnnotation.LinkActionType.Unsupported;
            }
        }
        return new DrawingElement(kind, label, target);
    }

    /// <summary>
    /// Non-GoTo nodes are not moved themselves but still pass the offset down to their children.
    /// The same holds for the scale and rotation methods below.
    /// </summary>
    public void TranslateBy(Vector2 offset)
    {
        if (kind == LinkAnnotation.LinkActionType.GoTo)
        {
            point += offset;
        }
        foreach (DrawingElement child in children)
        {
            child.TranslateBy(offset);
        }
    }

    public void ScaleBy(double factor)
    {
        if (kind == LinkAnnotation.LinkActionType.GoTo)
        {
            point *= factor;
        }
        foreach (DrawingElement child in children)
        {
            child.ScaleBy(factor);
        }
    }

    /// <summary>
    /// Despite the scaling in its name, this rotates each GoTo point by angle around center via
    /// RotatedAround.
    /// </summary>
    public void ScaleAbout(double angle, Vector2 center)
    {
        if (kind == LinkAnnotation.LinkActionType.GoTo)
        {
            point = point.RotatedAround(angle, center);
        }
        foreach (DrawingElement child in children)
        {
            child.ScaleAbout(angle, center);
        }
    }

    public XElement ToXElement(int digits)
    {
        // The coordinates field is overwritten with its first segment plus the current point. This
        // makes later moves show up in the XML, and the node keeps the rewritten string
        // afterwards.
        if (kind == LinkAnnotation.LinkActionType.GoTo)
        {
            string format = ShapeBase.IndentString(digits);
            string[] parts = coordinates.Split('/');
            coordinates = parts[0] + StringTable.Get(1874119644) + point.X.ToString(format, Cultures.Invariant) + StringTable.Get(1874119644) + point.Y.ToString(format, Cultures.Invariant);
        }

        XElement element = new XElement(StringTable.Get(1874176962),
            new XAttribute(StringTable.Get(1874088644), kind.ToString()),
            new XAttribute(StringTable.Get(1874177894), DrawingIo.ReplaceRegex(label, StringTable.Get(1874120500))),
            new XAttribute(StringTable.Get(1874177011), coordinates));

        foreach (DrawingElement child in children)
        {
            element.Add(child.ToXElement(digits));
        }

        return element;
    }

    /// <summary>
    /// A missing attribute makes .Value throw. Children are read from nested elements with the same
    /// name that ToXElement writes, so the tree round-trips.
    /// </summary>
    internal static DrawingElement FromXElement(XElement element)
    {
        DrawingElement result = new DrawingElement(
            (LinkAnnotation.LinkActionType)Enum.Parse(typeof(LinkAnnotation.LinkActionType), element.Attribute(StringTable.Get(1874088644)).Value),
            element.Attribute(StringTable.Get(1874177894)).Value,
            element.Attribute(StringTable.Get(1874177011)).Value);

        foreach (XElement childEl in element.Elements(StringTable.Get(1874176962)))
        {
            result.children.Add(FromXElement(childEl));
        }

        return result;
    }
}
