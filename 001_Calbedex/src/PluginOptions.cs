/*
 * Plain plugin option data: an order number, title and description held in fields with get and set
 * methods and no checks.
 */
using Calbedex.Plugins.Core.Shared.Models;

public sealed class PluginOptions : Plugin_AbstractData
{
	private int order;

	private string title;

	private string description;

	public int GetOrder()
	{
		return order;
	}

	public void SetOrder(int value)
	{
		order = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value;
	}
}
