/// <summary>
/// Doubly linked node holding a GridPoint and mutable EdgeFlags; the constructor sets Next and
/// leaves Previous null for callers to link.
/// </summary>
[VersionAttribute( 2 )]
[BinaryTagAttribute( 0 )]
internal sealed class LinkedNode {
	public readonly GridPoint Value;
	public LinkedNode Previous;
	public LinkedNode Next;
	public EdgeFlags Metadata;
	public LinkedNode( GridPoint value, EdgeFlags metadata, LinkedNode next ) {
		this.Value = value;
		this.Metadata = metadata;
		this.Previous = null;
		this.Next = next;
	}
}
