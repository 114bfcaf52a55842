/// <summary>
/// Attribute carrying one read-only text value, usable on methods, properties, fields and
/// parameters; the constructor stores it and Text returns it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Parameter)]
public sealed class TextAttribute : System.Attribute
{
    private readonly string text;

    public TextAttribute([MarkerAttribute3] string text)
    {
        this.text = text;
    }

    [MarkerAttribute3]
    public string Text
    {
        get { return text; }
    }
}
