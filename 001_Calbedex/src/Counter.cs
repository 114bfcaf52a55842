/// <summary>
/// Holds a mutable integer count and a name, with no validation of either.
/// </summary>
public sealed class Counter
{
	private int _count;
	private string _name;

	public int GetCount()
	{
		return _count;
	}

	public void SetCount(int count)
	{
		_count = count;
	}

	public string Name
	{
		get { return _name; }
		set { _name = value; }
	}
}
