/*
 * Writes a named element whose content a callback emits between the start and end tags.
 */
using System;
using System.Xml;

internal static class XmlWriterExtensions
{
    public static void WriteElement(this XmlWriter writer, string name, Action writeContent)
    {
        writer.WriteStartElement(name);
        writeContent();
        writer.WriteEndElement();
    }
}
