/// <summary>
/// Tree node with start and end values, an ID, a weight, rank, order and level ints, and a kind. It
/// links to its parent, its first and last child, and its previous and next siblings.
/// </summary>
[VersionAttribute((byte)0x2), PayloadAttribute((byte)0x0)]
internal sealed class ModelElement {
	public NodeValue Start;
	public NodeValue End;
	public long Id;
	public double Weight;
	public int Rank;
	public int Order;
	public int Level;
	public TreeNode4 Kind;
	public ModelElement Parent;
	public ModelElement FirstChild;
	public ModelElement NextSibling;
	public ModelElement PreviousSibling;
	public ModelElement LastChild;
	public ChainNode Meta;
	public ResourceKey Extra;

	internal bool IsLocked;

	internal ElementOwner Owner;
}
