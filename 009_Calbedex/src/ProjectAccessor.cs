/*
 * Wraps an UploadItem that may be null and answers queries about it. Most queries use
 * null-conditional calls that fall back to null or false when no item is present. The flag is
 * separate state, changed only through the internal SetFlag.
 */
using System;
using System.Collections.Generic;

public sealed class ProjectAccessor
{
	private readonly UploadItem item;

	private bool flag;

	public ProjectAccessor(UploadItem item)
	{
		this.item = item;
	}

	public UploadItem GetSource()
	{
		return item;
	}

	public bool HasSource()
	{
		return item != null;
	}

	public bool GetFlag()
	{
		return flag;
	}

	internal void SetFlag(bool value)
	{
		flag = value;
	}

	public Identifier2? GetLevel()
	{
		return item?.Key;
	}

	public string GetName()
	{
		return item?.ItemId;
	}

	public string GetCode()
	{
		return item?.Checksum;
	}

	public string GetTitle()
	{
		return item?.FileName;
	}

	public Identifier2? GetIdentifier()
	{
		// FileSize is cast to Identifier2 only when it is present.
		long? value = item?.FileSize;
		if (!value.HasValue)
		{
			return null;
		}
		return (Identifier2)value.GetValueOrDefault();
	}

	public bool IsRestricted()
	{
		return item?.CanUpload() ?? false;
	}

	public bool IsExpired()
	{
		return item?.HasFreeAccess() ?? false;
	}

	public bool HasFeature()
	{
		bool? contains = item?.Parts?.Contains(ApplicationCode.ReadOnly);
		return contains ?? false;
	}

	public bool IsEnabled()
	{
		// Without an item this returns true, not false.
		return item?.IsBlocked() ?? true;
	}

	public bool CanAccess()
	{
		// Returns false when there is no item, when Parts holds ApplicationCode.ReadOnly, or when
		// HasFreeAccess is true; otherwise IsLocked decides.
		if (!HasSource() || HasFeature() || IsExpired())
		{
			return false;
		}
		return item.IsLocked();
	}

	public bool IsVisible()
	{
		return item?.IsPending() ?? false;
	}

	public IReadOnlyList<PluginFeature> GetTags()
	{
		return item?.Actions;
	}

	public bool HasTags()
	{
		return item?.Actions != null;
	}

	public bool HasRole(PluginFeature feature)
	{
		// Collab counts as held even when there is no item or no actions.
		if (feature == PluginFeature.Collab)
		{
			return true;
		}
		bool? contains = item?.Actions?.Contains(feature);
		return contains ?? false;
	}

	public void ApplyRoles(List<PluginFeature> roles, bool replace)
	{
		// Does nothing when no item is present.
		item?.ReplaceActions(roles, replace);
	}
}
