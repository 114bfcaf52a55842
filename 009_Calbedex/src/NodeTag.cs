/// <summary>
/// A mark an edge node of the polygon tree carries (ElementNode2.Tag); nothing reads it.
/// </summary>
internal enum NodeTag
{
}
