using System;
using System.Collections.Generic;

[ByteFlag(2)]
[ByteArrayFlag(0)]
internal sealed class ModelNode
{
	public Part Geometry;

	public Part Material;

	public long Id;

	public double Weight;

	public int Depth;

	public int Order;

	public int Flags;

	public NodeBounds Bounds;

	/// <summary>
	/// Each node holds five plain references. Relinking one node leaves its parent and siblings
	/// pointing at the old place unless their fields are updated too.
	/// </summary>
	public ModelNode Parent;

	public ModelNode FirstChild;

	public ModelNode NextSibling;

	public ModelNode PreviousSibling;

	public ModelNode LastChild;

	public NodeMetadata Metadata;

	public ModelOwner Owner;

	internal bool IsVisible;

	internal NodeTag Tag;
}
