/*
 * Extends an exported-file element with two integers, a factor and optional raw XML, written as
 * attributes and a child element when output is built. The positioned form and the labelled form
 * both start from the base class output and append the same three attributes. The positioned form
 * also writes Description when it has text. The labelled form renames the parsed child. A small
 * extension class adds entries to a CAD dropdown and builds labels from a name and a number
 * formatted with the invariant culture.
 */
using System.Xml.Linq;

#nullable enable


class ElementWithAttributes : ExportedFile
{
    public ElementWithAttributes(string name, int firstNumber, int secondNumber, double factor, string innerXml = null) : base(name)
    {
        this.firstNumber = firstNumber;
        this.secondNumber = secondNumber;
        this.factor = factor;
        this.innerXml = innerXml;
    }

    public override string CreateElementName()
    {
        return StringResolver.Resolve(539622707);
    }

    public override string GetElementName()
    {
        return StringResolver.Resolve(539622693);
    }

    public override string GetAlternateElementName()
    {
        return StringResolver.Resolve(539622872);
    }

    public override XElement ToPdfXml(Vector3 position)
    {
        var element = base.ToPdfXml(position);
        element.SetAttributeValue(StringResolver.Resolve(539622678), firstNumber);
        element.SetAttributeValue(StringResolver.Resolve(539622666), secondNumber);
        // The invariant culture keeps the decimal separator the same on every machine locale, so
        // the attribute text does not depend on where it is produced.
        element.SetAttributeValue(StringResolver.Resolve(539622778), factor.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture));

        if (innerXml != null)
        {
            // XElement.Parse throws unless innerXml holds exactly one well-formed root element.
            element.Add(XElement.Parse(innerXml));
        }

        if (!string.IsNullOrWhiteSpace(Description))
        {
            element.SetAttributeValue(StringResolver.Resolve(539622746), Description);
        }

        return element;
    }

    public override XElement ToXmlWithLabel(string label)
    {
        var element = base.ToXmlWithLabel(label);
        element.SetAttributeValue(StringResolver.Resolve(539622678), firstNumber);
        element.SetAttributeValue(StringResolver.Resolve(539622666), secondNumber);
        element.SetAttributeValue(StringResolver.Resolve(539622778), factor.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture));
        if (innerXml != null)
        {
            var child = XElement.Parse(innerXml);
            // Unlike in ToPdfXml, where the child keeps its own root name, here it is renamed
            // before being added.
            child.Name = StringResolver.Resolve(539622724);
            element.Add(child);
        }

        return element;
    }

    private readonly int firstNumber, secondNumber;
    private readonly double factor;
    private readonly string innerXml;
    public string Description;
}

static class DropdownExtensions
{
    public static void AddEntry(this Calbedex.Plugins.Core.RPC.CAD_Dropdown dropdown, string first, string second, string third, string fourth)
    {
        dropdown.Entries.Add(CustomColumnFactory.CreateDropdownEntry(first, second, third, fourth));
    }

    /// <summary>
    /// The value is formatted with the invariant culture, so the label reads the same under any
    /// locale.
    /// </summary>
    public static string FormatLabel(string name, double value) => name + StringResolver.Resolve(539580765) + value.ToString(StringResolver.Resolve(539580756), System.Globalization.CultureInfo.InvariantCulture) + StringResolver.Resolve(539580745);
}
