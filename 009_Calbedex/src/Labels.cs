/// <summary>
/// A reference element built from a path that supplies only fixed string-table values as its XML
/// element name and root name.
/// </summary>
public sealed class Labels : ReferenceElement
{
    public Labels(string path) : base(path)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetXmlName()
    {
        return StringTable.Get(1874088104);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetRootName()
    {
        return StringTable.Get(1874088011);
    }
}
