/// <summary>
/// A CurveItem with a fixed kind name whose IsValid always returns false.
/// </summary>
internal sealed class ItemDisplayInfo : CurveItem
{
    public override string GetKindName()
    {
        return StringResolver.Resolve(539553643);
    }

    public override bool IsValid()
    {
        return false;
    }
}
