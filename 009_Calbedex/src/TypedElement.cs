/// <summary>
/// A ReferenceElement built from a path that names its XML element "ff" and reports the root name
/// "asc".
/// </summary>
public sealed class TypedElement : ReferenceElement
{
    public TypedElement(string path) : base(path) { }

    public override string GetXmlName()
    {
        return "ff";
    }

    public override string GetRootName()
    {
        return "asc";
    }
}
