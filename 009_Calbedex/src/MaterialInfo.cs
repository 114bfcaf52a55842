/// <summary>
/// What an edge node of the polygon tree belongs to (ElementNode2.Material); the tree carries it
/// without reading it.
/// </summary>
internal enum MaterialInfo
{
}
