/// <summary>
/// File reference whose XML name is one fixed string-table entry.
/// </summary>
internal class DisplayNameProvider : FileReference2
{
    public DisplayNameProvider(string path) : base(path) { }

    public override string GetXmlName()
    {
        return StringTable.Get(1874088058);
    }
}
