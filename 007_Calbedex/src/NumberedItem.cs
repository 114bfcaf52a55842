/*
 * A PluginItem that carries an integer, has its own element name and kind, and adds the integer as
 * an extra XML attribute.
 */
using System.Xml.Linq;

internal sealed class NumberedItem : PluginItem
{
    private readonly int _number;

    public NumberedItem(string name, int number) : base(name)
    {
        _number = number;
    }

    public override string ElementName
    {
        get { return ResourceStringLoader.LookupString(1372562980); }
    }

    public override string Kind
    {
        get { return ResourceStringLoader.LookupString(1372562965); }
    }

    public override XElement ToXml(Vector32 origin)
    {
        XElement element = base.ToXml(origin);
        // The base element is built first so the number is added onto it, and SetAttributeValue
        // replaces any attribute of the same name.
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562107), _number);
        return element;
    }
}
