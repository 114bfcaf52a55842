/// <summary>
/// Holds one string; GetValue returns whatever SetValue last stored, or null before that.
/// </summary>
internal sealed class LabelledItem : INamedValue
{
    private string _base64Encoded;

    public string GetValue()
    {
        return _base64Encoded;
    }

    public void SetValue(string Base64Encoded)
    {
        _base64Encoded = Base64Encoded;
    }
}
