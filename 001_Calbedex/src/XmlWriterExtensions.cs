using System;
using System.Xml;

/// <summary>
/// Helpers for writing xml output
/// </summary>
internal static class XmlWriterExtensions
{
    /// <summary>
    /// The end element is written only if writeContent returns. If it throws, the element stays
    /// open in the writer.
    /// </summary>
    public static void WriteElement(this XmlWriter writer, string elementName, Action writeContent)
    {
        writer.WriteStartElement(elementName);
        writeContent.Invoke();
        writer.WriteEndElement();
    }
}
