/// <summary>
/// Pairs a source id with a target id, both as strings.
/// </summary>
internal sealed class ItemRef
{
    public string SourceId;
    public string TargetId;
}
