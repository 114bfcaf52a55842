/// <summary>
/// Holds the data that belongs to a request.
/// </summary>
public sealed class RequestData
{
    /// <summary>
    /// The name of the entry.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The value of the entry.
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// The key of the entry.
    /// </summary>
    public string Key { get; set; }

    /// <summary>
    /// Backing field for the token.
    /// </summary>
    private string _token;

    /// <summary>
    /// Backing field for the content type.
    /// </summary>
    private string _contentType;

    /// <summary>
    /// Backing field for the body. Contains the content to be sent.
    /// </summary>
    private byte[] _body;

    /// <summary>The token of the request.
    /// </summary>
    /// <returns>A string containing the token.</returns>
    public string GetToken()
    {
        // Returns the stored reference as is, so a null token stays null until SetToken is called.
        return _token;
    }

    /// <summary>
    /// Sets the token.
    /// </summary>
    /// <param name="token">A string representing the token.</param>
    public void SetToken(string token)
    {
        // Stores the value without checks; null and empty strings are kept as given.
        _token = token;
    }

    /// <summary>
    /// Returns the content type of the request.
    /// </summary>
    /// <returns>A string containing the content type.</returns>
    public string GetContentType()
    {
        return _contentType;
    }

    /// <summary>
    /// Sets the content type of the request.
    /// </summary>
    /// <param name="contentType">A string containing the content type.</param>
    public void SetContentType(string contentType)
    {
        _contentType = contentType;
    }

    /// <summary>
    /// Returns the body to be sent as a byte array.
    /// </summary>
    /// <returns>A byte array containing the body.</returns>
    public byte[] GetBody()
    {
        // Returns the same array held by this object, so changes made by the caller to its
        // contents show up in later reads.
        return _body;
    }

    /// <summary>
    /// Sets the body to be sent as a byte array.
    /// </summary>
    /// <param name="value">A byte array containing the body.</param>
    public void SetBody(byte[] value)
    {
        // Keeps the caller's array reference rather than a copy; changing that array after this
        // call changes the body.
        _body = value;
    }
}
