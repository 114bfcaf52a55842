/*
 * Tree node holding a point, its parent, previous entry, depth and children.
 */
using System.Collections.Generic;

internal sealed class TreeEntry
{
	public TreeEntry Parent;

	public TreeEntry Previous;

	public IntPoint Data;

	public int Depth;

	public List<TreeEntry> Children;

	public TreeEntry(IntPoint data)
	{
		Data = data;
	}
}
