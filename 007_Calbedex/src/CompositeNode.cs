/*
 * Holds a node whose children are other ElementBase nodes and passes each point, scale, rotation,
 * style and collection call to every child in list order, so an operation on this node reaches
 * every nested node. FromXml builds the node by parsing each direct child element with
 * ElementBase.Parse. ToElement writes the node back as one XML element wrapping its children's
 * elements. The node reports no content of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class CompositeNode : ElementBase
{
    public List<ElementBase> children;

    public CompositeNode(List<ElementBase> children, int depth, int index)
    {
        this.children = children;
        this.depth = depth;
        this.index = index;
    }

    public override string ToString()
    {
        // For two children whose text is a and b this gives "[a,b,]": every child, including the
        // last, is followed by a comma, and an empty list gives "[]".
        string ret = "[";
        foreach (ElementBase child in children)
        {
            ret += child.ToString() + ",";
        }
        ret += "]";
        return ret;
    }

    public override void AddPoint(Vector2 point)
    {
        foreach (ElementBase child in children)
        {
            child.AddPoint(point);
        }
    }

    public override void SetScale(double scale)
    {
        foreach (ElementBase child in children)
        {
            child.SetScale(scale);
        }
    }

    public override void RotateAround(double angle, Vector2 origin)
    {
        foreach (ElementBase child in children)
        {
            child.RotateAround(angle, origin);
        }
    }

    public override void InitStyle(BoundingBox2 box)
    {
        foreach (ElementBase child in children)
        {
            child.InitStyle(box);
        }
    }

    /// <summary>
    /// All children append to the same points and indices lists, in child order, so later
    /// children's entries follow earlier ones.
    /// </summary>
    public override void Collect(ref List<Vector2> points, ref List<int> indices, BoundingBox2 box)
    {
        foreach (ElementBase child in children)
        {
            child.Collect(ref points, ref indices, box);
        }
    }

    public static CompositeNode Empty(string[] args)
    {
        // The args are not read; the node starts with no children, depth 0 and index -1.
        return new CompositeNode(new List<ElementBase>(), 0, -1);
    }

    public override XElement ToElement(bool writeAttributes, int updateSize = 5)
    {
        var element = new XElement(ResourceStringLoader.LookupString(1372478191));
        // The index attribute is written only when requested, and writeAttributes and updateSize
        // reach every child unchanged.
        if (writeAttributes)
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372481478), index.ToString());
        foreach (ElementBase child in children)
        {
            element.Add(child.ToElement(writeAttributes, updateSize));
        }
        return element;
    }

    public override bool HasContent()
    {
        return false;
    }

    internal static CompositeNode FromXml(XElement element, int indexPreIgnore)
    {
        // Elements() returns only direct children; nested composites parse their own children
        // into their own lists.
        var descendents = element.Elements().ToList();
        var newList = new List<ElementBase>();

        foreach (XElement descendent in descendents)
        {
            ElementBase created = ElementBase.Parse(descendent, indexPreIgnore);
            // Elements that Parse turns into null are dropped, so the list can be shorter than the
            // number of XML children.
            if (created == null)
                continue;
            newList.Add(created);
        }
        // Every child is parsed with the same indexPreIgnore, and the node gets depth 0 however
        // deeply it is nested.
        return new CompositeNode(newList, 0, indexPreIgnore);
    }
}
