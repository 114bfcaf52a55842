/// <summary>
/// Holds two strings fixed at construction, since both setters are private. ToString renders first,
/// a separator, then second, and a null part renders as empty.
/// </summary>
internal sealed class StringPair
{
	private string first;

	private string second;

	public StringPair(string first, string second)
	{
		SetFirst(first);
		SetSecond(second);
	}

	public string GetFirst()
	{
		return first;
	}

	private void SetFirst(string value)
	{
		first = value;
	}

	public string GetSecond()
	{
		return second;
	}

	private void SetSecond(string value)
	{
		second = value;
	}

	public override string ToString()
	{
		return GetFirst() + StringResolver.ResolveString(-1736898759) + GetSecond();
	}
}
