/*
 * Maps document kinds to asset types and back, with Drawing and View sharing the Drawing type and
 * Model and IFC sharing Model, and fills a dropdown while keeping its shown value tied to its
 * selected key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;

internal static class AssetTypeExtensions
{
	public static void SetEntries(this CAD_Dropdown dropdown, List<CAD_DropdownEntry> entries)
	{
		dropdown.Entries = entries;
		if (!string.IsNullOrEmpty(dropdown.SelectedKey))
		{
			// SingleOrDefault also throws if two entries share the selected key; with no match the
			// range exception below is raised, so Value is only ever set from an entry that
			// exists.
			CAD_DropdownEntry entry = entries.SingleOrDefault(e => e.Key == dropdown.SelectedKey);
			if (entry == null)
			{
				throw new ArgumentOutOfRangeException(StringResolver.Resolve(539562280), StringResolver.Resolve(539562269));
			}
			dropdown.Value = entry.DisplayValue;
		}
	}

	public static AssetTypeEnum ToAssetType(this DocumentKind kind)
	{
		switch (kind)
		{
		case DocumentKind.Drawing:
		case DocumentKind.View:
			return AssetTypeEnum.Drawing;
		case DocumentKind.Model:
		case DocumentKind.IFC:
			return AssetTypeEnum.Model;
		}
		ArgumentException exception = new ArgumentException(string.Format(StringResolver.Resolve(539562161), kind));
		FileLogger.Error(StringResolver.Resolve(539562227), exception);
		throw exception;
	}

	public static List<AssetTypeEnum> ToAssetTypes(this List<DocumentKind> kinds)
	{
		List<AssetTypeEnum> types = new List<AssetTypeEnum>();
		// An unmapped kind makes ToAssetType log and throw, ending the whole conversion;
		// duplicates are dropped in first-seen order, so [View, Model, Drawing] yields [Drawing,
		// Model].
		kinds.ForEach(kind =>
		{
			AssetTypeEnum type = kind.ToAssetType();
			if (!types.Contains(type))
			{
				types.Add(type);
			}
		});
		return types;
	}

	public static List<DocumentKind> ToAssetKinds(this List<AssetTypeEnum> types)
	{
		List<DocumentKind> kinds = new List<DocumentKind>();
		// Each asset type adds its pair of kinds once, so [Drawing, Model, Drawing] gives
		// [Drawing, View, Model, IFC]; any other type adds nothing.
		types.ForEach(type =>
		{
			if (type == AssetTypeEnum.Model)
			{
				if (!kinds.Contains(DocumentKind.Model))
				{
					kinds.Add(DocumentKind.Model);
					kinds.Add(DocumentKind.IFC);
				}
			}
			else if (type == AssetTypeEnum.Drawing && !kinds.Contains(DocumentKind.Drawing))
			{
				kinds.Add(DocumentKind.Drawing);
				kinds.Add(DocumentKind.View);
			}
		});
		return kinds;
	}

	public static bool ContainsMatchingType(this List<AssetTypeEnum> types, DocumentKind kind)
	{
		switch (kind)
		{
		case DocumentKind.Drawing:
		case DocumentKind.View:
			return types.Any(t => t == AssetTypeEnum.Drawing);
		case DocumentKind.Model:
		case DocumentKind.IFC:
			return types.Any(t => t == AssetTypeEnum.Model);
		}
		// Unlike ToAssetType, an unmapped kind returns false here instead of throwing.
		return false;
	}
}
