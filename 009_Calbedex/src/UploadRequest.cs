public sealed class UploadRequest
{
    private string token;

    private string signature;

    private byte[] payload;

    public string Title { get; set; }

    public string Subtitle { get; set; }

    public string Reference { get; set; }

    public string GetToken()
    {
        return token;
    }

    public void SetToken(string value)
    {
        token = value;
    }

    public string GetSignature()
    {
        return signature;
    }

    public void SetSignature(string value)
    {
        signature = value;
    }

    /// <summary>
    /// Returns the stored array itself, so a caller's edits change the request's payload.
    /// </summary>
    public byte[] GetPayload()
    {
        return payload;
    }

    public void SetPayload(byte[] value)
    {
        payload = value;
    }
}
