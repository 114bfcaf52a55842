/// <summary>
/// Plain mutable record of a label, an owner, a category and a long size, each kept in a private
/// field behind a get and set method without validation.
/// </summary>
internal sealed class ItemRecord
{
	private string label;

	private OwnerInfo owner;

	private string category;

	private long size;

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public OwnerInfo GetOwner()
	{
		return owner;
	}

	public void SetOwner(OwnerInfo value)
	{
		owner = value;
	}

	public string GetCategory()
	{
		return category;
	}

	public void SetCategory(string value)
	{
		category = value;
	}

	public long GetSize()
	{
		return size;
	}

	public void SetSize(long value)
	{
		size = value;
	}
}
