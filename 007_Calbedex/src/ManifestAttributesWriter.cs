/*
 * Manifest entry that stamps two integers and a factor as attributes onto the elements its base
 * class creates. It can also nest a parsed XML fragment inside them, in both the manifest form and
 * the named-element form.
 */
using System.Globalization;
using System.Xml.Linq;

internal sealed class ManifestAttributesWriter : ManifestEntry
{
    private readonly int _first;
    private readonly int _second;
    private readonly double _factor;
    private readonly string _innerXml;

    public ManifestAttributesWriter(string name, int first, int second, double factor, string innerXml = null)
        : base(name)
    {
        _first = first;
        _second = second;
        _factor = factor;
        _innerXml = innerXml;
    }

    public override string ReferenceElementName() => ResourceStringLoader.LookupString(1372562136);

    public override string ElementName() => ResourceStringLoader.LookupString(1372562122);

    public override string SecondaryElementName() => ResourceStringLoader.LookupString(1372562165);

    public override XElement CreateManifest(Vector32 origin)
    {
        var element = base.CreateManifest(origin);
        WriteAttributes(element);

        // The inner XML is parsed on every call, so malformed markup throws XmlException here
        // rather than in the constructor.
        if (_innerXml != null)
        {
            element.Add(XElement.Parse(_innerXml));
        }

        return element;
    }

    public override XElement CreateNamedElement(string name)
    {
        var element = base.CreateNamedElement(name);
        WriteAttributes(element);

        if (_innerXml != null)
        {
            var inner = XElement.Parse(_innerXml);
            // In the named form, the nested fragment is renamed to a fixed looked-up name, while
            // CreateManifest keeps the fragment's own root name.
            inner.Name = ResourceStringLoader.LookupString(1372562025);
            element.Add(inner);
        }

        return element;
    }

    private void WriteAttributes(XElement element)
    {
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562107), _first);
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562087), _second);
        // The factor is formatted with invariant culture, so its decimal separator does not change
        // with the current thread's culture.
        element.SetAttributeValue(
            ResourceStringLoader.LookupString(1372562071),
            _factor.ToString(ResourceStringLoader.LookupString(1372562057), CultureInfo.InvariantCulture));
    }
}
