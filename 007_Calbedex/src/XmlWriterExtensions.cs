/// <summary>
/// Wraps whatever a callback writes in one start and end element.
/// </summary>
internal static class XmlWriterExtensions
{
public static void WriteElement(this System.Xml.XmlWriter writer, string name, System.Action writeContent)
{
writer.WriteStartElement(name);
writeContent();
writer.WriteEndElement();
}
}
