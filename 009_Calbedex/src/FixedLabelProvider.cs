using SolteNex;

internal sealed class FixedLabelProvider : FileReference2
{
    public FixedLabelProvider(string path) : base(path)
    {
    }

    public override string GetXmlName()
    {
        return StringTable.kjf(1874088975);
    }

    public override string GetFileElementName()
    {
        return StringTable.kjf(1874088975);
    }
}
