/*
 * Event arguments that carry one DeploymentEnvironment together with a label string and a tag
 * string. Each value is read and written through a plain get/set method pair that does no
 * validation.
 */
using System;

public sealed class ItemEventArgs : EventArgs
{
	private DeploymentEnvironment item;

	private string label;

	private string tag;

	public DeploymentEnvironment GetItem()
	{
		return item;
	}

	public void SetItem(DeploymentEnvironment value)
	{
		item = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public string GetTag()
	{
		return tag;
	}

	public void SetTag(string value)
	{
		tag = value;
	}
}
