/*
 * Reads a named attachment tied to an XML element, either in full as bytes or as a stream.
 */
using System.IO;
using System.Xml.Linq;

public interface IAttachmentReader
{
    byte[] ReadAttachment(XElement element, string name);

    Stream OpenAttachment(XElement element, string name);
}
