/// <summary>
/// A Marker whose kind name is "dr" and which always reports itself as not valid.
/// </summary>
internal sealed class LegacyItem : Marker
{
    public override string KindName()
    {
        return "dr";
    }

    public override bool IsValid()
    {
        return false;
    }
}
