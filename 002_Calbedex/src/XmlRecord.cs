/*
 * Base for types that describe one source value as an XML element. Subclasses supply the kind,
 * label, index and description. ToXElement writes these as attributes in that order, and Size is
 * not written.
 */
using System.Xml.Linq;

internal abstract class XmlRecord<T0> where T0 : class
{
    private readonly T0 _enumValue;

    protected XmlRecord(T0 enumValue)
    { 
        _enumValue = enumValue;
    }

    protected T0 GetSource()
    {
        return _enumValue;
    }

    protected abstract string Label();

    protected abstract long Size();

    protected abstract string Kind();  

    protected abstract string Description();

    protected abstract int Index();

    public virtual XElement ToXElement()
    {
        var enumValue = new XElement(StringResolver.ResolveString(-1736893997));
        enumValue.Add(new XAttribute(StringResolver.ResolveString(-1736894165), Kind()));
        enumValue.Add(new XAttribute(StringResolver.ResolveString(-1736894147), Label()));
        enumValue.Add(new XAttribute(StringResolver.ResolveString(-1736894155), Index()));
        // The description is written even when it is null or empty, so every element carries the
        // same four attributes.
        var enumDescription = Description(); 
        enumValue.Add(new XAttribute(StringResolver.ResolveString(-1736847900), enumDescription));
        return enumValue;
    }
}
