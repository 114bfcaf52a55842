/// <summary>
/// Sends named upload actions through the base class's WriteToStream. Each request is built by
/// CreateRequest from an action name and the protected defaultVersion, which starts at 1 and is
/// read on every call. All four Post methods attach target and name, and all but PostFormField
/// attach the byte data. The range variants add long offset and length fields, and the metadata
/// variants add a metadata string. Fields are chained onto one request in the order written, then
/// it is sent. The constructor passes the endpoint, a token that defaults to null, and false to the
/// base.
/// </summary>
internal class UploadClient : Errors {
    protected int defaultVersion = 1;
    public UploadClient(string endpoint, string token = null) : base(endpoint, token, false) {
    }
    protected Errors.HttpRequest CreateRequest(string action) {
        return new Errors.HttpRequest(action, defaultVersion);
    }
    public void PostFormField(string name, string target) {
        Errors.HttpRequest content = CreateRequest(ResourceStringLoader.LookupString(1372534256)).AddField(ResourceStringLoader.LookupString(1372534252), name).AddField(ResourceStringLoader.LookupString(1372534237), target);
        WriteToStream(content);
    }
    public void PostFile(byte[] data, string target, string name, string metadata) {
        Errors.HttpRequest content = CreateRequest(ResourceStringLoader.LookupString(1372534222)).AddData<byte[]>(ResourceStringLoader.LookupString(1372534200), data).AddField(ResourceStringLoader.LookupString(1372534237), target).AddField(ResourceStringLoader.LookupString(1372534252), name).AddField(ResourceStringLoader.LookupString(1372534185), metadata);
        WriteToStream(content);
    }
    public void PostFileWithRange(byte[] data, string target, string name, long offset, long length) {
        Errors.HttpRequest content = CreateRequest(ResourceStringLoader.LookupString(1372534170)).AddData<byte[]>(ResourceStringLoader.LookupString(1372534200), data).AddField(ResourceStringLoader.LookupString(1372534237), target).AddField(ResourceStringLoader.LookupString(1372534252), name).AddField<long>(ResourceStringLoader.LookupString(1372534153), offset).AddField<long>(ResourceStringLoader.LookupString(1372534132), length);
        WriteToStream(content);
    }
    public void PostFileWithMetadata(byte[] data, string target, string name, long offset, long length, string metadata) {
        Errors.HttpRequest content = CreateRequest(ResourceStringLoader.LookupString(1372534116)).AddData<byte[]>(ResourceStringLoader.LookupString(1372534200), data).AddField(ResourceStringLoader.LookupString(1372534237), target).AddField(ResourceStringLoader.LookupString(1372534252), name).AddField<long>(ResourceStringLoader.LookupString(1372534153), offset).AddField<long>(ResourceStringLoader.LookupString(1372534132), length).AddField(ResourceStringLoader.LookupString(1372534185), metadata);
        WriteToStream(content);
    }
}
