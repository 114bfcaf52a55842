/// <summary>
/// Plain holder linking a source string to a target string, with a label.
/// </summary>
internal sealed class FileReference
{
    public string Source;
    public string Target;
    public string Label;
}
