/*
 * Builds one XML element from a group of XmlItem children. AttachChild lets in only XmlItem
 * instances whose GetName differs from every child already attached. ToXElement gives null for a
 * group with no children, so callers must handle a missing element. Otherwise it returns the base
 * element with each child's element appended in the order GetChildren returns them.
 */
using System;
using System.Linq;
using System.Xml.Linq;

internal sealed class ContainerNode : XmlNodeBase
{
    public override string ElementName
    {
        get { return StringResolver.ResolveString(-1736847918); }
    }

    public sealed override void AttachChild(XmlNodeBase child)
    {
        var item = child as XmlItem;
        if (item == null)
        {
            // A child of any other type is rejected here, before it can reach the base list.
            throw new InvalidCastException(string.Format(StringResolver.ResolveString(-1736888098), StringResolver.ResolveString(-1736888271), typeof(XmlItem), child.GetType().Name));
        }

        // Names compare with ==, so the match is exact and case-sensitive, and a second child with
        // the same name throws instead of replacing the first.
        if (GetChildren().Cast<XmlItem>().Any(existing => existing.GetName() == item.GetName()))
        {
            throw new ArgumentException(StringResolver.ResolveString(-1736884241));
        }

        base.AttachChild(item);
    }

    public override XElement ToXElement()
    {
        if (!GetChildren().Any())
        {
            return null;
        }

        XElement element = base.ToXElement();
        foreach (XmlItem item in GetChildren().Cast<XmlItem>())
        {
            element.Add(item.ToXElement());
        }
        return element;
    }
}
