/// <summary>
/// A reference element that passes its path to the base and names its XML element from the string
/// table.
/// </summary>
internal class LabelProvider3 : ReferenceElement
{
    public LabelProvider3(string path) : base(path) { }

    public override string GetXmlName()
    {
        return StringTable.kjf(1874088058);
    }
}
