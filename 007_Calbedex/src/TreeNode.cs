/*
 * Abstract base for nodes with an ordered child list. `ToXml` emits only an empty element named by
 * `GetElementName`, while `AddChild` appends through `GetChildren`.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal abstract class TreeNode
{
    public bool IsSelected;

    private readonly List<TreeNode> _children;

    public abstract string GetElementName();

    protected TreeNode()
    {
        _children = new List<TreeNode>();
    }

    protected List<TreeNode> GetChildren()
    {
        return _children;
    }

    public virtual XElement ToXml()
    {
        return new XElement(GetElementName());
    }

    public virtual void AddChild(TreeNode child)
    {
        GetChildren().Add(child);
    }
}
