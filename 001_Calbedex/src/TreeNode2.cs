/*
 * Base for nodes that keep their children in a per-instance list. The default ToXElement emits an
 * empty element named by GetElementName, without children or IsEnabled.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal abstract class TreeNode2
{
	public bool IsEnabled;

	private readonly List<TreeNode2> children;

	protected TreeNode2()
	{
		children = new List<TreeNode2>();
	}

	public abstract string GetElementName();

	protected List<TreeNode2> GetChildren()
	{
		return children;
	}

	public virtual XElement ToXElement()
	{
		return new XElement(GetElementName());
	}

	public virtual void AddChild(TreeNode2 child)
	{
		GetChildren().Add(child);
	}
}
