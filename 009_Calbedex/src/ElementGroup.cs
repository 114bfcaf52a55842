/*
 * Groups shapes so they can be treated as one shape. Each geometry operation forwards to each
 * child in list order, and nested groups recurse the same way. Text and XML output wrap the
 * children's own output, and FromXml rebuilds a group from an element's direct children.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class ElementGroup : ShapeBase
{
    public List<ShapeBase> Children;

    public ElementGroup(List<ShapeBase> children, int row, int column)
    {
        Children = children;
        Row = row;
        Column = column;
    }

    public override string ToString()
    {
        string text = StringTable.kjf(1874176494);
        foreach (ShapeBase child in Children)
        {
            // The separator follows every child, including the last. With children A and B, the
            // text is opening, A, separator, B, separator, closing.
            text = text + child.ToString() + StringTable.kjf(1874120541);
        }
        text += StringTable.kjf(1874176409);
        return text;
    }

    public override void WriteElement(Vector2 point)
    {
        foreach (ShapeBase child in Children)
        {
            child.WriteElement(point);
        }
    }

    public override void WriteNumber(double value)
    {
        foreach (ShapeBase child in Children)
        {
            child.WriteNumber(value);
        }
    }

    public override void RotateAround(double value, Vector2 point)
    {
        foreach (ShapeBase child in Children)
        {
            child.RotateAround(value, point);
        }
    }

    public override void InitializeContext(BoundingBox bounds)
    {
        foreach (ShapeBase child in Children)
        {
            child.InitializeContext(bounds);
        }
    }

    /// <summary>
    /// Children append to the same point and index lists in turn, so their output is laid out in
    /// child order.
    /// </summary>
    public override void Tessellate(ref List<Vector2> points, ref List<int> indices, BoundingBox bounds)
    {
        foreach (ShapeBase child in Children)
        {
            child.Tessellate(ref points, ref indices, bounds);
        }
    }

    public static ElementGroup Empty(string[] args)
    {
        // An empty group has row 0 and column -1.
        return new ElementGroup(new List<ShapeBase>(), 0, -1);
    }

    public override XElement ToXElement(bool includeColumn, int precision = 5)
    {
        XElement element = new XElement(StringTable.kjf(1874177388));
        // The column attribute is written only on the group element. Each child receives the same
        // flag and precision.
        if (includeColumn)
        {
            element.SetAttributeValue(StringTable.kjf(1874170387), Column.ToString());
        }
        foreach (ShapeBase child in Children)
        {
            element.Add(child.ToXElement(includeColumn, precision));
        }
        return element;
    }

    public override bool IsValid()
    {
        // Returns false whatever the children contain.
        return false;
    }

    internal static ElementGroup FromXml(XElement element, int column)
    {
        List<ShapeBase> children = new List<ShapeBase>();
        // Elements returns only direct children; nested groups parse their own children. Elements
        // the parser rejects are skipped.
        foreach (XElement descendant in element.Elements().ToList())
        {
            ShapeBase child = ShapeBase.ParseElement(descendant, column);
            if (child == null)
            {
                continue;
            }
            children.Add(child);
        }
        // Row is always 0 here, and every child is parsed with the same column as the group.
        return new ElementGroup(children, 0, column);
    }
}
