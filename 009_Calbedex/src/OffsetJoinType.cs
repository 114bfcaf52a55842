/// <summary>
/// How the corners of an offset polygon are joined.
/// </summary>
public enum OffsetJoinType
{
    Miter,
}
