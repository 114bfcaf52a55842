[VersionAttribute((byte)2)]
[PayloadAttribute((byte)0)]
internal partial class TreeNode6 : TreeNode5
{
private double length;
private ItemList transform;
internal double GetLength()
{
return length;
}
internal void SetLength(double value)
{
length = value;
}
public ItemList GetTransform()
{
return transform;
}
private void SetTransform(ItemList value)
{
transform = value;
}
/// <summary>
/// Creates a child that copies this node's length, builds its transform from the chain scaled by
/// 1/length, adds it to Children and returns it; a length of 0 gives an infinite factor.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
[VersionAttribute((byte)1)]
internal override TreeNode5 Accept(ContourChain chain)
{
TreeNode5 child = new TreeNode6(this);
(child as TreeNode6).SetLength(GetLength());
(child as TreeNode6).SetTransform(bcl.ToDecimalPath(chain, 1.0 / GetLength()));
Children.Add(child);
return child;
}
/// <summary>
/// Adds bcl.Area of this node's transform, or 0 when the transform is null, to the totals of every
/// child found recursively.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
public double GetTotalWeight()
{
double total = GetTransform() == null ? 0.0 : bcl.Area(GetTransform());
foreach (TreeNode6 child in Children)
{
total += child.GetTotalWeight();
}
return total;
}
/// <summary>
/// An index outside 0 to Count-1 throws InvalidOperationException rather than an argument
/// exception; the child is cast to TreeNode6.
/// </summary>
[System.Runtime.CompilerServices.IndexerName("Item")]
[PayloadAttribute((byte)1)]
public TreeNode6 this[int index]
{
[VersionAttribute((byte)1)]
get
{
if (index < 0 || index >= Children.Count)
{
throw new System.InvalidOperationException();
}
return (TreeNode6)Children[index];
}
}
}
