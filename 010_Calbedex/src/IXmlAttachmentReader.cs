/*
 * Reads a named attachment from an XML element either as bytes or as a stream.
 */
using System.IO;
using System.Xml.Linq;

public interface IXmlAttachmentReader
{
    byte[] ReadBytes(XElement element, string name);
    Stream ReadStream(XElement element, string name);
}
