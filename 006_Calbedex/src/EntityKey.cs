/// <summary>
/// Mutable holder for one numeric id and one text id, each read and written through a getter/setter
/// method pair.
/// </summary>
public sealed class EntityKey
{
	private long contentLength;

	private string contentType;

	public long GetNumericId()
	{
		return contentLength;
	}

	public void SetNumericId(long value)
	{
		contentLength = value;
	}

	public string GetTextId()
	{
		return contentType;
	}

	public void SetTextId(string value)
	{
		contentType = value;
	}
}
