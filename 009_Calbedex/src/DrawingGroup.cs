/*
 * Shape that only carries DrawingElement link trees. It has no geometry of its own: setup and
 * tessellation add nothing, and translation, scaling and rotation are passed on to each child
 * tree.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class DrawingGroup : ShapeBase
{
    public List<DrawingElement> children = new List<DrawingElement>();

    public DrawingGroup()
    {
    }

    /// <summary>
    /// The overridden writer methods apply transforms here: WriteElement translates every child by
    /// offset, and WriteNumber below scales them.
    /// </summary>
    public override void WriteElement(Vector2 offset)
    {
        foreach (DrawingElement item in children)
        {
            item.TranslateBy(offset);
        }
    }

    public override void WriteNumber(double factor)
    {
        foreach (DrawingElement item in children)
        {
            item.ScaleBy(factor);
        }
    }

    public override void RotateAround(double angle, Vector2 center)
    {
        foreach (DrawingElement item in children)
        {
            item.ScaleAbout(angle, center);
        }
    }

    public override void InitializeContext(BoundingBox bounds)
    {
    }

    /// <summary>
    /// Adds no points or indices, so a group never contributes triangles to a mesh.
    /// </summary>
    public override void Tessellate(ref List<Vector2> points, ref List<int> indices, BoundingBox bounds)
    {
    }

    /// <summary>
    /// compact is ignored. digits is passed to each child, setting how GoTo points are formatted.
    /// </summary>
    public override XElement ToXElement(bool compact = false, int digits = 5)
    {
        XElement groupEl = new XElement(StringTable.Get(1874177313));

        foreach (DrawingElement item in children)
        {
            groupEl.Add(item.ToXElement(digits));
        }

        return groupEl;
    }

    internal static DrawingGroup FromXml(XElement groupEl)
    {
        DrawingGroup group = new DrawingGroup();

        // Reads only child elements named as DrawingElement writes them; any other children are
        // skipped.
        foreach (XElement childEl in groupEl.Elements(StringTable.Get(1874176962)))
        {
            group.children.Add(DrawingElement.FromXElement(childEl));
        }

        return group;
    }

    public override bool IsValid()
    {
        return true;
    }
}
