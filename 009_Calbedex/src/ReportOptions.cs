/*
 * Holds the settings of a report request: tags, categories, a title and three lists of key-value
 * string pairs. The getters return the stored lists themselves, so a caller's changes to them show
 * up here, and every field is null until set.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

public sealed class ReportOptions
{
	private List<string> tags;

	private List<string> categories;

	private string title;

	private List<KeyValueStringString> primaryOptions;

	private List<KeyValueStringString> extras;

	private List<KeyValueStringString> attributes;

	public List<string> GetTags()
	{
		return tags;
	}

	public void SetTags(List<string> value)
	{
		tags = value;
	}

	public List<string> GetCategories()
	{
		return categories;
	}

	public void SetCategories(List<string> value)
	{
		categories = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public List<KeyValueStringString> GetPrimaryOptions()
	{
		return primaryOptions;
	}

	public void SetPrimaryOptions(List<KeyValueStringString> value)
	{
		primaryOptions = value;
	}

	public List<KeyValueStringString> GetExtras()
	{
		return extras;
	}

	public void SetExtras(List<KeyValueStringString> value)
	{
		extras = value;
	}

	public List<KeyValueStringString> GetAttributes()
	{
		return attributes;
	}

	public void SetAttributes(List<KeyValueStringString> value)
	{
		attributes = value;
	}
}
