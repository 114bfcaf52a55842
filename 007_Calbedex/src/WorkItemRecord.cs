using System;

/// <summary>
/// Mutable record with get/set pairs and no validation. parentId is the only nullable field;
/// createdAt defaults to DateTime.MinValue until set.
/// </summary>
public sealed class WorkItemRecord
{
	private long id;

	private long? parentId;

	private string name;

	private CacheStamp owner;

	private string code;

	private DateTime createdAt;

	private string description;

	private string number;

	private string title;

	private string status;

	private TextValues category;

	public long GetId()
	{
		return id;
	}

	public void SetId(long value)
	{
		id = value;
	}

	public long? GetParentId()
	{
		return parentId;
	}

	public void SetParentId(long? value)
	{
		parentId = value;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public CacheStamp GetOwner()
	{
		return owner;
	}

	public void SetOwner(CacheStamp value)
	{
		owner = value;
	}

	public string GetCode()
	{
		return code;
	}

	public void SetCode(string value)
	{
		code = value;
	}

	public DateTime GetCreatedAt()
	{
		return createdAt;
	}

	public void SetCreatedAt(DateTime value)
	{
		createdAt = value;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value;
	}

	public string GetNumber()
	{
		return number;
	}

	public void SetNumber(string value)
	{
		number = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public string GetStatus()
	{
		return status;
	}

	public void SetStatus(string value)
	{
		status = value;
	}

	public TextValues GetCategory()
	{
		return category;
	}

	public void SetCategory(TextValues value)
	{
		category = value;
	}
}
