/// <summary>
/// File reference built from a path, whose XML and path element names come from fixed string-table
/// entries.
/// </summary>
internal sealed class ServiceMetadata : FileReference2
{
    public ServiceMetadata(string path) : base(path) { }
    #region methods
    public override string GetXmlName()
    {
        return StringTable.Get(1874088104);
    }
    public override string GetPathElementName()
    {
        return StringTable.Get(1874088011);
    }
    #endregion//methods
}
