/*
 * Abstract base for a tree of nodes, where each node owns a list of children and by default turns
 * into an empty XML element named by the subclass.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal abstract class ElementNode
{
    public bool IsActive;

    private readonly List<ElementNode> children;

    public abstract string GetElementName();

    protected ElementNode()
    {
        children = new List<ElementNode>();
    }

    protected List<ElementNode> GetChildren()
    {
        return children;
    }

    /// <summary>
    /// The base version emits only the name and leaves out the children.
    /// </summary>
    public virtual XElement ToXml()
    {
        return new XElement(GetElementName());
    }

    public virtual void AddChild(ElementNode child)
    {
        GetChildren().Add(child);
    }
}
