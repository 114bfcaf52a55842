/// <summary>
/// Holds a mutable integer index and name, defaulting to zero and null.
/// </summary>
public sealed class IndexedName
{
	private int index;

	private string name;

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int value)
	{
		index = value;
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}
}
