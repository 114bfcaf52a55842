/// <summary>
/// A file element whose element name is one fixed string-table entry.
/// </summary>
internal sealed class TitleProvider : HashedFileElement
{
    public TitleProvider(string path) : base(path) { }

    public override string GetElementName()
    {
        return StringTable.Get(1874088011);
    }
}
