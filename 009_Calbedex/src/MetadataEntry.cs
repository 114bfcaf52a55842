/*
 * Mutable record of a numeric id, label, optional timestamp and key-value pair, exposed through
 * get/set pairs. The IFileInfo and IHasSiteUserId methods forward to those getters.
 */
using System;
using Calbedex.Plugins.Core.Client.Shared.Models;

public sealed class MetadataEntry : IFileInfo, IHasSiteUserId
{
	private long numericId;
	private string label;
	private DateTime? timestamp;
	private KeyValueStringString keyValue;

	public long GetNumericId()
	{
		return numericId;
	}

	public void SetNumericId(long value) { numericId = value; }

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value) { label = value; }

	public DateTime? GetTimestamp()
	{
		return timestamp;
	}

	public void SetTimestamp(DateTime? value) { timestamp = value; }

	public KeyValueStringString GetKeyValue2()
	{
		return keyValue;
	}

	public void SetKeyValue(KeyValueStringString value) { keyValue = value; }

	public Identifier2 GetSiteUserId()
	{
		// Uses an explicit conversion from long to Identifier2, so the stored numeric id also
		// serves as the site user id.
		return (Identifier2)GetNumericId();
	}

	public string GetFileName()
	{
		return GetLabel();
	}

	public DateTime? GetModifiedDate()
	{
		return GetTimestamp();
	}

	public KeyValueStringString GetKeyValue()
	{
		return GetKeyValue2();
	}
}
