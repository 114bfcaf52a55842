/// <summary>
/// Doubly linked node with a fixed key and mutable payload; the constructor links forward only,
/// leaving Previous null.
/// </summary>
[ByteTagAttribute(2)]
[PayloadAttribute(0)]
internal sealed class LinkedNode
{
	public readonly IntPoint Key;

	public LinkedNode Previous;

	public LinkedNode Next;

	public Payload Payload;

	public LinkedNode(IntPoint key, Payload payload, LinkedNode next)
	{
		Key = key;
		Payload = payload;
		Previous = null;
		Next = next;
	}
}
