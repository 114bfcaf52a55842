/*
 * Converts objects of a vy-derived type to XML text and back with XmlSerializer. A null input
 * passes through as null in both directions.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

#nullable enable


static class XmlSerialization<T> where T : vy
{
    public static string Serialize(T value)
    {
        if (value == null)
        {
            return null;
        }
        // The serializer is built from the runtime type, so members of a subclass are written,
        // while Deserialize reads back as typeof(T).
        var serializer = new XmlSerializer(value.GetType());
        var settings = new XmlWriterSettings();
        settings.OmitXmlDeclaration = true;

        var namespaces = new XmlSerializerNamespaces();

        using (var stringWriter = new StringWriter())
        {
            using (var xmlWriter = XmlWriter.Create(stringWriter, settings))
            {
                // Mapping the empty prefix to the empty namespace stops the serializer from adding
                // its default xsi and xsd declarations to the root.
                namespaces.Add(string.Empty, string.Empty);

                serializer.Serialize(xmlWriter, value, namespaces);
                return stringWriter.ToString();
            }
        }
    }

    public static T Deserialize(string xml)
    {
        if (xml == null)
        {
            return null;
        }

        var serializer = new XmlSerializer(typeof(T));
        using (var reader = new StringReader(xml))
        {
            return (T)serializer.Deserialize(reader);
        }
    }
}
