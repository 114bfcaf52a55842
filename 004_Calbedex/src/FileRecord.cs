/*
 * Holds a file version's modified ticks, display name, last upload time and metadata behind
 * get/set pairs, and exposes them through the interface getters. The id is the modified-ticks
 * value cast to EntityId, the version label is the display name, and the upload date is the last
 * upload time.
 */
using System;

using Calbedex.Plugins.Core.Client.Shared.Models;

public sealed class FileRecord : IFileVersionInfo, IIdentifiable
{
	private long modifiedTicks;

	private string displayName;

	private DateTime? lastUploaded;

	private KeyValueStringString metadata;

	public long GetModifiedTicks()
	{
		return modifiedTicks;
	}

	public void SetModifiedTicks(long value)
	{
		modifiedTicks = value;
	}

	public string GetDisplayName()
	{
		return displayName;
	}

	public void SetDisplayName(string value)
	{
		displayName = value;
	}

	public DateTime? GetLastUploaded()
	{
		return lastUploaded;
	}

	public void SetLastUploaded(DateTime? value)
	{
		lastUploaded = value;
	}

	public KeyValueStringString GetMetadata2()
	{
		return metadata;
	}

	public void SetMetadata(KeyValueStringString value)
	{
		metadata = value;
	}

	public EntityId GetId()
	{
		return (EntityId)GetModifiedTicks();
	}

	public string GetVersionLabel()
	{
		return GetDisplayName();
	}

	public DateTime? GetUploadDate()
	{
		return GetLastUploaded();
	}

	public KeyValueStringString GetMetadata()
	{
		return GetMetadata2();
	}
}
