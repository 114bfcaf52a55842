using System.IO;
using System.Xml.Linq;

/// <summary>
/// Reads an attachment named in an XML element, either as bytes or as a stream.
/// </summary>
public interface IAttachmentReader
{
    byte[] ReadAttachment(XElement p0, string p1);

    /// <summary>
    /// The caller owns the returned stream and must dispose it.
    /// </summary>
    Stream OpenAttachment(XElement p0, string p1);
}
