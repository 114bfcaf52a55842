/// <summary>
/// List of Part whose ToString joins each part's text, with a table separator after every item, the
/// last one included.
/// </summary>
[ByteFlag((byte)1)]
[ByteArrayFlag((byte)0)]
internal sealed class ItemList : System.Collections.Generic.List<Part>
{
	public override string ToString()
	{
		string text = string.Empty;
		foreach (Part item in this)
		{
			text = text + item.ToString() + StringTable.qlt(-1170372156);
		}
		return text;
	}
}
