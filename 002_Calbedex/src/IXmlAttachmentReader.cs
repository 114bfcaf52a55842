#pragma warning disable
#nullable disable

public interface IXmlAttachmentReader {
    byte[] ReadBytes(System.Xml.Linq.XElement p0, string p1);
    System.IO.Stream OpenStream(System.Xml.Linq.XElement p0, string p1);
}
