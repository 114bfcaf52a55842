/*
 * Base for exporters that turn a wrapped source object into one XML element. ToXml calls the
 * subclass's path, name, level and id methods in that order and adds each result as an attribute,
 * with the element and attribute names looked up from resources.
 */
using System.Xml.Linq;

internal abstract class XmlExportBase<T> where T : class
{
    // Fields
    private readonly T source;

    // Abstract methods
    protected abstract string GetName();
    protected abstract long GetTimestamp();
    protected abstract string GetPath();
    protected abstract string GetId();
    protected abstract int GetLevel();

    // Constructor
    protected XmlExportBase(T source) => this.source = source;

    protected T GetSource() => source;

    public virtual XElement ToXml()
    {
        string id;
        XElement element = new XElement(ResourceStringLoader.LookupString(1372577813));
        // The XAttribute constructor throws ArgumentNullException if a subclass returns a null
        // path, name or id.
        element.Add(new XAttribute(ResourceStringLoader.LookupString(1372577821), GetPath()));
        element.Add(new XAttribute(ResourceStringLoader.LookupString(1372577803), GetName()));
        element.Add(new XAttribute(ResourceStringLoader.LookupString(1372578803), GetLevel()));

        id = GetId();
        element.Add(new XAttribute(ResourceStringLoader.LookupString(1372563216), id));

        return element;
    }
}
