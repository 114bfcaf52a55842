/// <summary>
/// Sends form-style parts through the XML API client. Each Add method builds one RequestBuilder
/// part with a fixed part kind and the current PartOrder, attaches named attributes and, for files,
/// the raw bytes as an object, then executes it at once. The base is built from the URL, the
/// optional token and a false third flag. This class never changes PartOrder, which starts at 1; it
/// is protected, so subclasses can.
/// </summary>
internal class FormRequestBuilder : XmlApiClientBase
{
    protected int PartOrder = 1;

    public FormRequestBuilder(string url, string token = null) : base(url, token, false)
    {
    }

    /// <summary>
    /// Every part takes PartOrder as it is at call time, so a subclass changing it between calls
    /// changes what later parts carry.
    /// </summary>
    protected XmlApiClientBase.RequestBuilder CreatePart(string name)
    {
        return new XmlApiClientBase.RequestBuilder(name, PartOrder);
    }

    public void AddText(string name, string value)
    {
        ExecuteRequest(CreatePart(StringTable.kjf(1874117596))
            .AddAttribute(StringTable.kjf(1874117568), name)
            .AddAttribute(StringTable.kjf(1874117617), value));
    }

    /// <summary>
    /// Sends the whole byte array as one object, with value, name and id attributes.
    /// </summary>
    public void AddFile(byte[] data, string value, string name, string id)
    {
        ExecuteRequest(CreatePart(StringTable.kjf(1874117602))
            .AddObject<byte[]>(StringTable.kjf(1874117524), data)
            .AddAttribute(StringTable.kjf(1874117617), value)
            .AddAttribute(StringTable.kjf(1874117568), name)
            .AddAttribute(StringTable.kjf(1874117509), id));
    }

    /// <summary>
    /// Sends one chunk's bytes with its index and the total chunk count as long attributes.
    /// AddChunkedFileWithId below is the same part with an id attribute added.
    /// </summary>
    public void AddChunkedFile(byte[] data, string value, string name, long chunkIndex, long chunkCount)
    {
        ExecuteRequest(CreatePart(StringTable.kjf(1874117558))
            .AddObject<byte[]>(StringTable.kjf(1874117524), data)
            .AddAttribute(StringTable.kjf(1874117617), value)
            .AddAttribute(StringTable.kjf(1874117568), name)
            .AddAttribute<long>(StringTable.kjf(1874117541), chunkIndex)
            .AddAttribute<long>(StringTable.kjf(1874117464), chunkCount));
    }

    public void AddChunkedFileWithId(byte[] data, string value, string name, long chunkIndex, long chunkCount, string id)
    {
        ExecuteRequest(CreatePart(StringTable.kjf(1874117448))
            .AddObject<byte[]>(StringTable.kjf(1874117524), data)
            .AddAttribute(StringTable.kjf(1874117617), value)
            .AddAttribute(StringTable.kjf(1874117568), name)
            .AddAttribute<long>(StringTable.kjf(1874117541), chunkIndex)
            .AddAttribute<long>(StringTable.kjf(1874117464), chunkCount)
            .AddAttribute(StringTable.kjf(1874117509), id));
    }
}
