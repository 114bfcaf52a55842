/// <summary>
/// Reads a named attachment from an XML element, either as a whole byte array or as a stream.
/// </summary>
public interface IAttachmentExtractor { byte[] ExtractBytes(System.Xml.Linq.XElement element, string name); System.IO.Stream OpenStream(System.Xml.Linq.XElement element, string name); }
