/// <summary>
/// Thin wrapper around one RemoteCallSerializer that receives the given rule as both constructor
/// arguments. GetPair serializes a value to a pair of strings. GetText and GetTyped pass a string
/// on to ExtractPayload and DeserializeResult. TryGetPair calls Execute with false and returns null
/// when Execute does.
/// </summary>
internal sealed class LookupCache<TRule, TPropertyType> where TRule : IStringConverter<TPropertyType>
{
    private RemoteCallSerializer<TRule, TPropertyType> _serializer;

    public LookupCache(TRule rule)
    {
        _serializer = new RemoteCallSerializer<TRule, TPropertyType>(rule, rule);
    }

    public (string, string) GetPair(TPropertyType propertyValue)
    {
        var tuple = _serializer.Serialize(propertyValue);
        return (tuple.Item1, tuple.Item2);
    }

    public string GetText(string? otpUrl)
    {
        return _serializer.ExtractPayload(otpUrl);
    }

    public T GetTyped<T>(string? otpUrl, string licenseId)
    {
        return _serializer.DeserializeResult<T>(otpUrl, licenseId);
    }

    public (string, string)? TryGetPair(string? s)
    {
        var tuple = _serializer.Execute(s, false);
        if (tuple == null) return null;
        return (tuple.Item1, tuple.Item2);
    }
}
