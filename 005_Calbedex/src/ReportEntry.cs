/// <summary>
/// Report listing entry with title, path, category and description, plus enabled, shown and default
/// flags.
/// </summary>
public sealed class ReportEntry
{
    public string Title;
    public string Path;
    public bool IsEnabled;
    public bool IsShown;
    public bool IsDefault;
    public string Description;
    public string Category;
}
