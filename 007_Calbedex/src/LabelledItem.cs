/// <summary>
/// A HashedFileElement whose Message is a fixed string from the resource loader.
/// </summary>
internal sealed class LabelledItem : HashedFileElement
{
    public override string Message { get { return ResourceStringLoader.LookupString(1372563075); } }
}
