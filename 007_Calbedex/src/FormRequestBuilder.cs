/// <summary>
/// Builds HTTP requests for a remote endpoint and queues them through the inherited Enqueue. Each
/// public method gets a request from CreateRequest with its own looked-up action name, then adds
/// named fields by chaining WithValue and WithData. The field names also come from the string
/// lookup, and the same ids are reused across methods for the same values, such as the file name
/// and target. Requests are only queued here; nothing in this class sends them or reads a reply.
/// </summary>
public sealed class FormRequestBuilder : Errors
{
    /// <summary>
    /// CreateRequest stamps this value on every request, so changing it affects every request built
    /// afterwards.
    /// </summary>
    protected int version = 1;

    public FormRequestBuilder(string address) : base(address, false)
    {
    }

    protected Errors.HttpRequest CreateRequest(string action)
    {
        return new Errors.HttpRequest(action, version);
    }

    /// <summary>
    /// Sends only the target and file name, with no payload, under its own action id.
    /// </summary>
    public void AddFormField(string target, string fileName)
    {
        Enqueue(CreateRequest(ResourceStringLoader.LookupString(1372534256))
            .WithValue(ResourceStringLoader.LookupString(1372534252), target)
            .WithValue(ResourceStringLoader.LookupString(1372534237), fileName));
    }

    /// <summary>
    /// The payload goes in through WithData, and the other arguments through WithValue, using the
    /// same file-name and target keys as AddFormField.
    /// </summary>
    public void AddFile(byte[] data, string fileName, string target, string name)
    {
        Enqueue(CreateRequest(ResourceStringLoader.LookupString(1372534222))
            .WithData(ResourceStringLoader.LookupString(1372534200), data)
            .WithValue(ResourceStringLoader.LookupString(1372534237), fileName)
            .WithValue(ResourceStringLoader.LookupString(1372534252), target)
            .WithValue(ResourceStringLoader.LookupString(1372534185), name));
    }

    /// <summary>
    /// Both range bounds are passed on unchanged, so the caller must ensure they are in the right
    /// order and within range.
    /// </summary>
    public void AddFileWithRange(byte[] data, string fileName, string target, long rangeStart, long rangeEnd)
    {
        Enqueue(CreateRequest(ResourceStringLoader.LookupString(1372534170))
            .WithData(ResourceStringLoader.LookupString(1372534200), data)
            .WithValue(ResourceStringLoader.LookupString(1372534237), fileName)
            .WithValue(ResourceStringLoader.LookupString(1372534252), target)
            .WithValue(ResourceStringLoader.LookupString(1372534153), rangeStart)
            .WithValue(ResourceStringLoader.LookupString(1372534132), rangeEnd));
    }

    /// <summary>
    /// This combines AddFileWithRange's fields with AddFile's name field under a separate action
    /// id.
    /// </summary>
    public void AddFileWithRangeAndName(byte[] data, string fileName, string target, long rangeStart, long rangeEnd, string name)
    {
        Enqueue(CreateRequest(ResourceStringLoader.LookupString(1372534116))
            .WithData(ResourceStringLoader.LookupString(1372534200), data)
            .WithValue(ResourceStringLoader.LookupString(1372534237), fileName)
            .WithValue(ResourceStringLoader.LookupString(1372534252), target)
            .WithValue(ResourceStringLoader.LookupString(1372534153), rangeStart)
            .WithValue(ResourceStringLoader.LookupString(1372534132), rangeEnd)
            .WithValue(ResourceStringLoader.LookupString(1372534185), name));
    }
}
