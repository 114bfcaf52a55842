/*
 * Holds a tree of document links, each with a type, a title and a destination; GoTo links also
 * carry a target point read from the destination's '/'-separated parts. Translate, ScaleBy and
 * Transform change only GoTo targets and recurse through children. ToXml writes the moved target
 * back into destination before serializing the subtree, which FromXml reads back recursively.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class LinkAnnotation
{
    public string title;
    public string destination;
    public Vector2 target;
    public Hyperlink.LinkType type;
    public List<LinkAnnotation> children = new List<LinkAnnotation>();

    public LinkAnnotation(Hyperlink.LinkType type, string title, string destination)
    {
        this.type = type;
        this.title = title;
        if (type == Hyperlink.LinkType.GoTo)
        {
            // Needs at least three '/'-separated parts with numbers at positions 1 and 2;
            // otherwise indexing or double.Parse throws.
            string[] parts = destination.Split(new char[] { '/' });
            double x = double.Parse(parts[1], Cultures.Numbers);
            double y = double.Parse(parts[2], Cultures.Numbers);
            target = new Vector2(x, y);
        }
        this.destination = destination;
    }

    public static LinkAnnotation ParseLink(string[] fields, string line)
    {
        // The title begins one character after the first occurrence of a looked-up marker and runs
        // for fields[3] characters; the destination starts two characters past the title's end.
        // Example: a marker at 10 and a length of 5 give a title at 11–15 and a destination from
        // 18.
        int start = line.IndexOf(ResourceStringLoader.LookupString(1372573787)) + 1;
        string linkTitle = PathLabel.ReplaceHexEscapes(line.Substring(start, int.Parse(fields[3])), ResourceStringLoader.LookupString(1372478858));
        string linkDestination = PathLabel.ReplaceHexEscapes(line.Substring(start + int.Parse(fields[3]) + 2), ResourceStringLoader.LookupString(1372478858));
        Hyperlink.LinkType linkType = (Hyperlink.LinkType)Enum.Parse(typeof(Hyperlink.LinkType), fields[2]);
        // An empty GoTo destination becomes Unsupported, because the constructor would otherwise
        // fail to split it into coordinates.
        if (linkType == Hyperlink.LinkType.GoTo && string.IsNullOrEmpty(linkDestination))
        {
            linkType = Hyperlink.LinkType.Unsupported;
        }
        return new LinkAnnotation(linkType, linkTitle, linkDestination);
    }

    public void Translate(Vector2 delta)
    {
        if (type == Hyperlink.LinkType.GoTo)
        {
            target += delta;
        }
        foreach (LinkAnnotation child in children)
        {
            child.Translate(delta);
        }
    }

    public void ScaleBy(double ratio)
    {
        if (type == Hyperlink.LinkType.GoTo)
        {
            target *= ratio;
        }
        foreach (LinkAnnotation child in children)
        {
            child.ScaleBy(ratio);
        }
    }

    public void Transform(double angle, Vector2 origin)
    {
        if (type == Hyperlink.LinkType.GoTo)
        {
            target = target.Transform(angle, origin);
        }
        foreach (LinkAnnotation child in children)
        {
            child.Transform(angle, origin);
        }
    }

    public XElement ToXml(int precision)
    {
        if (type == Hyperlink.LinkType.GoTo)
        {
            string format = ElementBase.HashPrefix(precision);
            string[] parts = destination.Split(new char[] { '/' });
            // Rewrites the destination field itself, so each call updates the stored string: the
            // first part is kept and the target coordinates follow, formatted with the precision
            // pattern and Cultures.Numbers.
            destination = parts[0]
                + ResourceStringLoader.LookupString(1372536304) + target.X.ToString(format, Cultures.Numbers)
                + ResourceStringLoader.LookupString(1372536304) + target.Y.ToString(format, Cultures.Numbers);
        }

        XElement element = new XElement(ResourceStringLoader.LookupString(1372478837),
            new XAttribute(ResourceStringLoader.LookupString(1372562692), type.ToString()),
            new XAttribute(ResourceStringLoader.LookupString(1372477649), DrawingConverter.ReplaceByPattern(title, ResourceStringLoader.LookupString(1372535064))),
            new XAttribute(ResourceStringLoader.LookupString(1372478822), destination));
        foreach (LinkAnnotation child in children)
        {
            element.Add(child.ToXml(precision));
        }
        return element;
    }

    internal static LinkAnnotation FromXml(XElement element)
    {
        LinkAnnotation link = new LinkAnnotation(
            (Hyperlink.LinkType)Enum.Parse(typeof(Hyperlink.LinkType), element.Attribute(ResourceStringLoader.LookupString(1372562692)).Value),
            element.Attribute(ResourceStringLoader.LookupString(1372477649)).Value,
            element.Attribute(ResourceStringLoader.LookupString(1372478822)).Value);
        // Children are read from nested elements with the same name that ToXml uses for each
        // child.
        foreach (XElement child in element.Elements(ResourceStringLoader.LookupString(1372478837)))
        {
            link.children.Add(FromXml(child));
        }
        return link;
    }
}
