/// <summary>
/// Base for nodes that keep an ordered child list, created empty and appended to by AddChild. The
/// base ToXml outputs only an empty element named by the subclass's ElementName, leaving out
/// children and IsMarked; overrides can add more.
/// </summary>
internal abstract class TreeNode
{
    public bool IsMarked;

    private readonly global::System.Collections.Generic.List<TreeNode> children;

    public abstract string ElementName();

    protected TreeNode()
    {
        this.children = new global::System.Collections.Generic.List<TreeNode>();
    }

    protected global::System.Collections.Generic.List<TreeNode> GetChildren()
    {
        return this.children;
    }

    public virtual global::System.Xml.Linq.XElement ToXml()
    {
        return new global::System.Xml.Linq.XElement(ElementName());
    }

    public virtual void AddChild(TreeNode child)
    {
        this.GetChildren().Add(child);
    }
}
