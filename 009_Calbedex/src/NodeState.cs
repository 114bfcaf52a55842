/// <summary>
/// Holds a selected flag, an expanded flag and a title behind get/set method pairs, with no
/// validation and no change notification.
/// </summary>
internal sealed class NodeState
{
	private bool isSelected;
	private bool isExpanded;
	private string title;

	public bool GetIsSelected()
	{
		return isSelected;
	}

	public void SetIsSelected(bool value)
	{
		isSelected = value;
	}

	public bool GetIsExpanded()
	{
		return isExpanded;
	}

	public void SetIsExpanded(bool value)
	{
		isExpanded = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}
}
