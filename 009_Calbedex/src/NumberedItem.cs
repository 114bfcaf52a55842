using System.Runtime.CompilerServices;
using System.Xml.Linq;

public sealed class NumberedItem : ReferenceElement
{
    private readonly int number;

    public NumberedItem(string value, int number) : base(value)
    {
        this.number = number;
    }

    [SpecialName]
    public override string GetXmlName()
    {
        return StringTable.Get(1874087972);
    }

    [SpecialName]
    public override string GetRootName()
    {
        return StringTable.Get(1874096085);
    }

    /// <summary>
    /// Adds the number as an extra attribute on the element built by the base class, replacing any
    /// attribute of the same name.
    /// </summary>
    public override XElement ToXml(Vector32 vertex)
    {
        XElement xelement = base.ToXml(vertex);
        xelement.SetAttributeValue(StringTable.Get(1874089139), this.number);
        return xelement;
    }
}
