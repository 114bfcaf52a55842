/// <summary>
/// Holds a title and an integer order through plain get and set methods, with no validation.
/// </summary>
internal sealed class TitledOrder
{
	private string _title;
	private int _order;

	public string GetTitle()
	{
		return _title;
	}

	public void SetTitle(string title)
	{
		_title = title;
	}

	public int GetOrder()
	{
		return _order;
	}

	public void SetOrder(int order)
	{
		_order = order;
	}
}
