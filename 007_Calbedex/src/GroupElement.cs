/*
 * Holds named children that are written out together as one XML element. AddChild accepts only
 * NamedElement children whose names are unique among their siblings. ToXml returns null when no
 * child has been added.
 */
using System;
using System.Linq;
using System.Xml.Linq;

internal sealed class GroupElement : TreeNode
{
    public override string ElementName
    {
        get { return ResourceStringLoader.LookupString(1372563178); }
    }

    public sealed override void AddChild(TreeNode child)
    {
        var namedChild = child as NamedElement;
        if (namedChild == null)
        {
            throw new InvalidCastException(string.Format(ResourceStringLoader.LookupString(1372558104),
                ResourceStringLoader.LookupString(1372558053), typeof(NamedElement), child.GetType().Name));
        }

        // Names are compared with ==. The Cast relies on every existing child being a
        // NamedElement, which this override ensures for children added through it.
        if (GetChildren().Cast<NamedElement>().Any(sibling => sibling.GetName() == namedChild.GetName()))
            throw new ArgumentException(ResourceStringLoader.LookupString(1372557903));

        base.AddChild(namedChild);
    }

    public override XElement ToXml()
    {
        if (!GetChildren().Any())
            return null;

        XElement element = base.ToXml();
        foreach (NamedElement child in GetChildren().Cast<NamedElement>())
        {
            element.Add(child.ToXml());
        }
        return element;
    }
}
