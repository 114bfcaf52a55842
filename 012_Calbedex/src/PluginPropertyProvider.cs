/*
 * Fills in a required text property for drawing and view uploads from project header entries,
 * resolved to a level label. PopulateProperties matches each file to a header entry, assigns a
 * level to entries that have no tbh yet, and writes the label or a placeholder text. ApplyValue
 * and AssignFileValue handle a single chosen value, given as an entry Guid. The NoSelectionValue
 * sentinel, made once per process, marks the default dropdown file and clears the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class PluginPropertyProvider : PluginPropertyBase
{
	/// <summary>
	/// Set to a fresh Guid string in the static constructor, so it cannot equal a header entry's
	/// Guid.
	/// </summary>
	private static readonly string NoSelectionValue;

	private readonly string propertyName;

	private readonly string additionalText;

	private readonly string placeholderText;

	static PluginPropertyProvider()
	{
		NoSelectionValue = Guid.NewGuid().ToString();
	}

	public PluginPropertyProvider()
	{
		// The three texts are resolved once per instance and reused by PopulateProperties and
		// ApplyValue.
		propertyName = ResourceText.kmh(StringTable.huy(-1556178257));
		additionalText = ResourceText.kmh(StringTable.huy(-1556187914));
		placeholderText = ResourceText.kmh(StringTable.huy(-1556178211));
	}

	public override string PropertyName()
	{
		return propertyName;
	}

	public override EntityId PropertyDefinitionMasterId()
	{
		return -995L;
	}

	public override List<AssetType> RequiredForAssetTypes()
	{
		return new List<AssetType>
		{
			AssetType.Drawing,
			AssetType.View
		};
	}

	public override int SortOrder()
	{
		return 125;
	}

	public override int GroupId()
	{
		return 11;
	}

	public override bool IsRequired()
	{
		return true;
	}

	public override PropertyTypeEnum PropertyType()
	{
		return PropertyTypeEnum.Text;
	}

	public override string GroupName()
	{
		return ResourceText.kmh(StringTable.huy(-1556178177));
	}

	public override PluginWeb_Property CreateProperty()
	{
		PluginWeb_Property pluginWeb_Property = new PluginWeb_Property();
		pluginWeb_Property.PropertyName = PropertyName();
		pluginWeb_Property.RequiredForAssetTypes = AssetTypeConverter.ToRpcAssetTypes(RequiredForAssetTypes());
		pluginWeb_Property.PropertyDefinitionMasterID = PropertyDefinitionMasterId();
		pluginWeb_Property.PropertyType = PropertyType();
		// The value fields start null and are filled later by PopulateProperties or ApplyValue.
		pluginWeb_Property.TextValue = null;
		pluginWeb_Property.DropdownValue = null;
		pluginWeb_Property.AdditionalText = null;
		return pluginWeb_Property;
	}

	public override bool TryValidateFile(UploadContext context, PluginWeb_File file, out string message)
	{
		message = string.Empty;
		return false;
	}

	public override bool CanUploadToFolder(List<PluginWeb_Folder> folders, PluginWeb_File file)
	{
		return false;
	}

	public override bool ShouldProcess(UploadContext context)
	{
		return true;
	}

	public override List<CustomPropertyId> RequiredCustomPropertyIds()
	{
		return new List<CustomPropertyId> { CustomPropertyId.ActiveViewPropertyId };
	}

	protected override void AssignFileValue(UploadContext context, PluginPropertyBase property, PluginWeb_File file, object value)
	{
		// Acts only when the given property's master id is -997 and the file is not a model. Other
		// calls do nothing.
		if ((long)property.PropertyDefinitionMasterId() == -997 && !file.IsModel())
		{
			string valueAsString = string.Empty;
			// A default dropdown file passes the sentinel, which ApplyValue turns into empty text.
			if (AssetDropdownPlugin.IsDefaultDropdownFile(file))
			{
				valueAsString = NoSelectionValue;
			}
			else
			{
				string nativeGuid = AssetDropdownPlugin.GetSelectedEntryId(file);
				DrawingSheet? sheet = context.GetNativeCadFiles().GetDocument(file.NativeFileGuid);
				// If the sheet or its entries are missing, or no entry matches, valueAsString
				// stays empty, and ApplyValue also clears the text.
				DropdownDefinition? definition = sheet?.GetEntries()?.Find((DropdownDefinition candidate) => candidate.Guid == nativeGuid);
				if (definition != null)
				{
					valueAsString = definition.gju ?? string.Empty;
				}
			}
			string msg = string.Empty;
			// A failure is only logged with ApplyValue's message. It is not thrown.
			if (!TryApplyValue(context, file, valueAsString, ref msg))
			{
				Logger.fxa(StringTable.huy(-1556179662) + msg, null);
			}
		}
	}

	public override void PopulateProperties(UploadContext context, List<PluginWeb_File> files)
	{
		List<ValueSample> list = new List<ValueSample>();
		List<Coordinate> list2 = new List<Coordinate>();
		// Both lists stay empty when the scene data is null, so level lookups then find nothing.
		ViewSettings? viewSettings = context.GetUiState().GetLevelExporter().GetSceneData(context.GetProjectContext().tjd.tkv, context.GetProjectContext().tjd.tkw);
		if (viewSettings?.GetLayers() != null)
		{
			// Samples without tbf are dropped here because FindClosestLevel reads tbf.Value on each sample.
			list = viewSettings.GetLayers().Where((ValueSample sample) => sample.tbf.HasValue).ToList();
		}
		if (viewSettings?.GetMarkers() != null)
		{
			list2 = viewSettings?.GetMarkers();
		}
		List<PropertyEntry> header = context.GetProjectContext().tjc;
		foreach (PluginWeb_File item in files)
		{
			DrawingSheet sheet;
			PropertyEntry entry = null;
			sheet = context.GetNativeCadFiles().GetDocument(item.NativeFileGuid);
			// The sheet is checked here because the Drawing and View cases dereference it.
			ArgumentValidator.NotNull(sheet, StringTable.huy(-1556179562), string.Empty);
			switch (item.FileAssetType)
			{
			case AssetType.Drawing:
			{
				string guid2 = FileMatcher.ResolveLevelCode(sheet, item);
				entry = header.Find((PropertyEntry candidate) => candidate.Guid == guid2);
				{
					// Before the file's own entry is handled, the sheet's other dropdown entries
					// that lack tbh are also passed to AssignLevel.
					foreach (DropdownDefinition item2 in sheet.GetEntries())
					{
						DropdownDefinition definition = item2;
						if (!(definition.gju == guid2))
						{
							PropertyEntry otherEntry = header.Find((PropertyEntry candidate) => candidate.Guid == definition.gju);
							if (otherEntry != null && otherEntry.tbh == null)
							{
								AssignLevel(context, otherEntry, list, list2, item);
							}
						}
					}
					break;
				}
			}
			case AssetType.View:
				// For a view, the entry chosen is the first one whose tbg list holds the sheet's
				// Guid. Entries that are null or have no tbg list are skipped.
				entry = header.Find((PropertyEntry candidate) => candidate?.tbg?.Exists((string guid) => guid == sheet.Guid) ?? false);
				break;
			case AssetType.Model:
			case AssetType.IFC:
				break;
			}
			// Model and IFC files, and files with no matching entry, keep their property
			// unchanged.
			if (entry == null)
			{
				continue;
			}
			if (entry.tbh == null)
			{
				AssignLevel(context, entry, list, list2, item);
			}
			PluginWeb_Property pluginWeb_Property = GetProperty(item);
			if (pluginWeb_Property != null)
			{
				if (entry.ExistsInBim360())
				{
					pluginWeb_Property.AdditionalText = additionalText;
				}
				// Placeholder text when IsLevelEmpty() holds; otherwise tbh must be non-null, since
				// tbh.tbf.Value is read.
				pluginWeb_Property.TextValue = ((!entry.IsLevelEmpty()) ? DropdownFactory.CreateLabel(entry.tbh!.Name, entry.tbh!.tbf.Value) : placeholderText);
			}
		}
	}

	/// <summary>
	/// Two passes. The first keeps the label of the marker nearest the header elevation, counting
	/// only markers closer than 0.01. The second returns the first sample with that description, or
	/// else the sample nearest the elevation and closer than 0.2. Example: at elevation 3.0, a
	/// marker "L1" at 3.005 sets text to "L1". A sample at 2.9 becomes closest, with a difference
	/// of 0.1. A later sample described "L1" then wins and ends the loop. Result is null if nothing
	/// qualifies.
	/// </summary>
	private ValueSample FindClosestLevel(PropertyEntry header, List<ValueSample> heights, List<Coordinate> levels)
	{
		string text = string.Empty;
		double num = 0.01;
		foreach (Coordinate level in levels)
		{
			if (Math.Abs(level.GetAmount() - header.GetElevation()) < num)
			{
				num = Math.Abs(level.GetAmount() - header.GetElevation());
				text = level.GetLabel();
			}
		}
		double num2 = 0.2;
		double head = header.GetElevation();
		ValueSample closest = null;
		foreach (ValueSample item in heights)
		{
			// With no marker in range, text stays empty, so a sample with an empty description can
			// match.
			if (text == item.GetDescription())
			{
				closest = item;
				break;
			}
			if (Math.Abs(item.tbf.Value - head) < num2)
			{
				num2 = Math.Abs(item.tbf.Value - head);
				closest = item;
			}
		}
		return closest;
	}

	protected override bool ApplyValue(UploadContext context, PluginWeb_File file, PluginWeb_Property pp, object value, ref string msg)
	{
		string valueAsString = Convert.ToString(value);
		pp.IsFontSubtle = false;
		// Null, empty or sentinel values clear the text and count as success.
		if (string.IsNullOrEmpty(valueAsString) || valueAsString == NoSelectionValue)
		{
			pp.TextValue = string.Empty;
			pp.AdditionalText = null;
			return true;
		}
		PropertyEntry item = context.GetProjectContext().tjc.Find((PropertyEntry candidate) => candidate.Guid == valueAsString);
		if (item == null)
		{
			// An unknown Guid returns false, with the value appended to the message.
			msg = StringTable.huy(-1556179493) + valueAsString;
			return false;
		}
		pp.AdditionalText = null;
		// IsLevelEmpty() entries show the placeholder in subtle font and skip the approximate note.
		if (item.IsLevelEmpty())
		{
			pp.TextValue = placeholderText;
			pp.IsFontSubtle = true;
			return true;
		}
		// A missing tbf gives 0 here, where PopulateProperties reads tbf.Value.
		pp.TextValue = DropdownFactory.CreateLabel(item.tbh.Name, item.tbh.tbf.GetValueOrDefault());
		if (item.ExistsInBim360())
		{
			pp.AdditionalText = additionalText;
		}
		return true;
	}

	public override string GetPropertyText(PluginWeb_File file)
	{
		// Files without this property give an empty string instead of null.
		PluginWeb_Property pluginWeb_Property = GetProperty(file);
		if (pluginWeb_Property == null)
		{
			return string.Empty;
		}
		return pluginWeb_Property.TextValue;
	}

	public override bool CanPopulate(UploadContext context, List<PluginWeb_File> files)
	{
		return true;
	}
}
