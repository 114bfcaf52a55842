/// <summary>
/// Client that sends values and file data to the upload service.
/// </summary>
internal class RestUploader : ApiClientBase
{
    /// <summary>
    /// Format version passed with every request.
    /// </summary>
    protected int FormatVersion = 1;

    /// <summary>
    /// Initializes a new instance of the <see cref="RestUploader"/> class.
    /// </summary>
    /// <param name="baseUrl">The address of the service.</param>
    public RestUploader(string baseUrl)
        : base(baseUrl, false)
    {
    }

    /// <summary>
    /// Sends two values to the service.
    /// </summary>
    /// <param name="name">The first value.</param>
    /// <param name="token">The second value.</param>
    public void SendValues(string name, string token)
    {
        // Path and parameter names come from the string table; the same keys are reused across
        // methods, so changing one entry renames it for every request that shares it.
        this.Execute(
            this.CreateRequest(StringTable.Get(1859495806))
                .AddParameter(StringTable.Get(1859495778), name)
                .AddParameter(StringTable.Get(1859495825), token));
    }

    /// <summary>
    /// Uploads a whole file.
    /// </summary>
    /// <param name="data">The file content.</param>
    /// <param name="token">The token value.</param>
    /// <param name="name">The name value.</param>
    /// <param name="tag">The tag value.</param>
    public void UploadFile(byte[] data, string token, string name, string tag)
    {
        // The content part is added before the parameters, matching the order used by the range
        // uploads.
        this.Execute(
            this.CreateRequest(StringTable.Get(1859495808))
                .AddContent(StringTable.Get(1859495862), data)
                .AddParameter(StringTable.Get(1859495825), token)
                .AddParameter(StringTable.Get(1859495778), name)
                .AddParameter(StringTable.Get(1859495845), tag));
    }

    /// <summary>
    /// Uploads a range of a file.
    /// </summary>
    /// <param name="data">The content of the range.</param>
    /// <param name="token">The token value.</param>
    /// <param name="name">The name value.</param>
    /// <param name="rangeStart">The start of the range.</param>
    /// <param name="rangeEnd">The end of the range.</param>
    public void UploadFileRange(byte[] data, string token, string name, long rangeStart, long rangeEnd)
    {
        // The range bounds go as long values, so ranges past two gigabytes can be expressed.
        this.Execute(
            this.CreateRequest(StringTable.Get(1859495892))
                .AddContent(StringTable.Get(1859495862), data)
                .AddParameter(StringTable.Get(1859495825), token)
                .AddParameter(StringTable.Get(1859495778), name)
                .AddParameter(StringTable.Get(1859495877), rangeStart)
                .AddParameter(StringTable.Get(1859495930), rangeEnd));
    }

    /// <summary>
    /// Uploads a range of a file together with a tag.
    /// </summary>
    /// <param name="data">The content of the range.</param>
    /// <param name="token">The token value.</param>
    /// <param name="name">The name value.</param>
    /// <param name="rangeStart">The start of the range.</param>
    /// <param name="rangeEnd">The end of the range.</param>
    /// <param name="tag">The tag value.</param>
    public void UploadFileWithTag(byte[] data, string token, string name, long rangeStart, long rangeEnd, string tag)
    {
        // Same request as a plain range upload plus the tag, sent to its own path.
        this.Execute(
            this.CreateRequest(StringTable.Get(1859495914))
                .AddContent(StringTable.Get(1859495862), data)
                .AddParameter(StringTable.Get(1859495825), token)
                .AddParameter(StringTable.Get(1859495778), name)
                .AddParameter(StringTable.Get(1859495877), rangeStart)
                .AddParameter(StringTable.Get(1859495930), rangeEnd)
                .AddParameter(StringTable.Get(1859495845), tag));
    }

    /// <summary>
    /// Creates a request for the given path with the format version.
    /// </summary>
    /// <param name="path">The path of the request.</param>
    /// <returns>The new request.</returns>
    protected HttpRequest CreateRequest(string path)
    {
        // Every request carries the format version, so changing the field affects all calls made
        // after the change.
        return new HttpRequest(path, this.FormatVersion);
    }
}
