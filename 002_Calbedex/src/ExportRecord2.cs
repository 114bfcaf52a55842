/// <summary>
/// A mutable record that pairs an error code with a name and a title; Create fills all three public
/// fields without checks.
/// </summary>
internal sealed class ExportRecord2
{
    public Messages.ErrorCode Source;
    public string Name;
    public string Title;

    public static ExportRecord2 Create(Messages.ErrorCode source, string name, string title)
    {
        var record = new ExportRecord2();
        record.Source = source;
        record.Name = name;
        record.Title = title;
        return record;
    }
}
