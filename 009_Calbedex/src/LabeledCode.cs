/// <summary>
/// Mutable struct pairing a text with an integer code, both set by its primary constructor.
/// </summary>
internal struct LabeledCode(string text, int code)
{
    public int Code = code;
    public string Text = text;
}
