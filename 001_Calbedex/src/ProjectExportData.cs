/*
 * Holds three lists behind get/set pairs, one of ValueHolder3 and two of CountLabel. Setters store
 * the caller's list reference and getters hand back that same reference, so changes made through
 * either side are shared; lists never set stay null.
 */
using System.Collections.Generic;

public sealed class ProjectExportData
{
	public List<ValueHolder3> GetItemList()
	{
		return this.basicParams;
	}

	public void SetItemList(List<ValueHolder3> value)
	{
		this.basicParams = value;
	}

	public List<CountLabel> GetChildItems()
	{
		return this.projectParams;
	}

	public void SetChildItems(List<CountLabel> value)
	{
		this.projectParams = value;
	}

	public List<CountLabel> GetExtraItems()
	{
		return this.levelParameters;
	}

	public void SetExtraItems(List<CountLabel> value)
	{
		this.levelParameters = value;
	}

	private List<ValueHolder3> basicParams;

	private List<CountLabel> projectParams;

	private List<CountLabel> levelParameters;
}
