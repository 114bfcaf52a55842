/*
 * A list of IntPoint values that is sized up front and whose text form puts a string-table
 * separator after every point, the last one included.
 */
using System.Collections.Generic;

[ByteTag(1)]
[Payload(0)]
internal sealed class ItemList : List<IntPoint>
{
	public ItemList(int capacity) : base(capacity)
	{
	}

	public override string ToString()
	{
		string text = string.Empty;
		foreach (IntPoint point in this)
		{
			text = text + point.ToString() + StringTable.kjf(1874120500);
		}
		return text;
	}
}
