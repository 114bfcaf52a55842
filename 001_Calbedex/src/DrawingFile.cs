using System.Collections.Generic;

/// <summary>
/// Plain data holder for a drawing file; the entries list is stored and returned as the same
/// instance, not copied.
/// </summary>
public sealed class DrawingFile : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
	private string title;

	private string description;

	private string category;

	private List<PluginData> entries;

	private string notes;

	public string GetTitle()
	{
		return this.title;
	}

	public void SetTitle(string value)
	{
		this.title = value;
	}

	public string Description
	{
		get
		{
			return this.description;
		}
		set
		{
			this.description = value;
		}
	}

	public string Category
	{
		get
		{
			return this.category;
		}
		set
		{
			this.category = value;
		}
	}

	public List<PluginData> GetEntries()
	{
		return this.entries;
	}

	public void SetEntries(List<PluginData> value)
	{
		this.entries = value;
	}

	public string GetNotes()
	{
		return notes;
	}

	public void SetNotes(string value)
	{
		notes = value;
	}
}
