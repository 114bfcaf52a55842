/*
 * Describes an XML element for a hashed file that carries a count, a step and a spacing, and that
 * may hold only rotation constraints as children. The constructor checks the file name's ending
 * and the numeric ranges before storing the values. ToXml writes the base element, adds the three
 * values as attributes and appends each child's XML in insertion order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed class SpacingRule : HashedFileElement
{
    private readonly int count;

    private readonly int step;

    private readonly double spacing;

    public SpacingRule(string fileName, int count, int step, double spacing)
        : base(fileName)
    {
        // The base constructor has already run with the name; a name without the fixed ending
        // throws ArgumentException.
        if (!fileName.EndsWith(ResourceStringLoader.LookupString(1372558279)))
        {
            throw new ArgumentException(ResourceStringLoader.LookupString(1372558284));
        }

        // count and step must each be at least 1, so a count of 0 throws.
        if (count < 1)
        {
            throw new ArgumentException(string.Format(ResourceStringLoader.LookupString(1372558255), ResourceStringLoader.LookupString(1372558205), count));
        }

        if (step < 1)
        {
            throw new ArgumentException(ResourceStringLoader.LookupString(1372558185));
        }

        // spacing may be 0 but not negative, so -0.5 throws.
        if (spacing < 0d)
        {
            throw new ArgumentException(ResourceStringLoader.LookupString(1372558134));
        }

        this.count = count;
        this.step = step;
        this.spacing = spacing;
    }

    public override string TagName
    {
        get
        {
            return ResourceStringLoader.LookupString(1372562122);
        }
    }

    public override void AddChild(TreeNode node)
    {
        // Rejecting every other node type here keeps the Cast in ToXml from failing later.
        if (!(node is RotationConstraint))
        {
            throw new InvalidCastException(string.Format(ResourceStringLoader.LookupString(1372558104), ResourceStringLoader.LookupString(1372558053), typeof(RotationConstraint), node.GetType().Name));
        }

        base.AddChild(node);
    }

    public override XElement ToXml()
    {
        XElement element = base.ToXml();
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562107), count);
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562087), step);
        // The invariant culture keeps the decimal separator a dot whatever the user's locale is.
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562071), spacing.ToString(ResourceStringLoader.LookupString(1372558039), CultureInfo.InvariantCulture));
        foreach (RotationConstraint child in GetChildren().Cast<RotationConstraint>())
        {
            element.Add(child.ToXml());
        }

        return element;
    }
}
