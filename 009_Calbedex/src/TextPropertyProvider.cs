/*
 * Supplies a read-only text column whose per-file values come from the plugin's file store, keyed
 * by each file's native guid. The constructor fixes every setting, and the property id is looked
 * up by name. UpdateFiles copies the stored values into the file properties once, then marks the
 * provider as loaded. GetDisplayValue only works after that load, so UpdateFiles must run first.
 * The column is never available, editable or required, and any value passes validation.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

internal sealed class TextPropertyProvider : BoxProperty
{
	public TextPropertyProvider(string propertyName)
	{
		this.propertyName = propertyName;
		// The id comes from the registry by property name, so two providers created with the same
		// name share one id.
		this.definitionMasterId = (Identifier2)(long)PropertyIdRegistry.ResolveId(propertyName);
		this.dataType = PropertyDataType.Text;
		this.requiredForAssetTypes = new List<ModelType>
		{
			ModelType.Drawing,
			ModelType.Model,
			ModelType.View
		};
		this.canSort = true;
		// int.MaxValue is the largest possible sort priority.
		this.displayOrder = int.MaxValue;
		this.columnWidth = 150;
		this.shouldRefresh = true;
	}

	public override string GetPropertyName() => this.propertyName;

	public override Identifier2 GetMasterId()
	{
		return this.definitionMasterId;
	}

	public override PropertyDataType GetPropertyType()
	{
		return this.dataType;
	}

	public override List<ModelType> GetRequiredForAssetTypes()
	{
		return this.requiredForAssetTypes;
	}

	public override int GetColumnWidth()
	{
		return this.columnWidth;
	}

	public override int GetSortPriority()
	{
		return this.displayOrder;
	}

	public override bool CanSort()
	{
		return this.canSort;
	}

	public override bool ShouldRefresh()
	{
		return this.shouldRefresh;
	}

	public override bool IsOptional()
	{
		return true;
	}

	public override string GetNonEditableReason() => MessageCatalog.MessageTemplate169.Render();

	public override Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property CreatePropertyDefinition()
	{
		return new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property
		{
			PropertyName = this.GetPropertyName(),
			PropertyDefinitionMasterID = this.GetMasterId(),
			RequiredForAssetTypes = this.GetRequiredForAssetTypes(),
			PropertyType = this.GetPropertyType(),
			IsFontSubtle = true
		};
	}

	public override void UpdateFiles(UploadPluginBase y, List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> web_Files)
	{
		// The store is read only while the provider is not yet loaded; because shouldRefresh is
		// always true, the first call sets the loaded flag and later calls skip the load.
		if (!this.IsLoaded())
		{
			Dictionary<string, string> y2 = y.FileStore().GetValues(this.GetPropertyName());
			foreach (Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File fileWeb in web_Files)
			{
				string text2;
				// A guid missing from the store leaves text2 null, and IsNullOrWhiteSpace then
				// skips it, so a blank stored value never overwrites or creates a property.
				y2.TryGetValue(fileWeb.NativeFileGuid, out text2);
				if (!string.IsNullOrWhiteSpace(text2))
				{
					// An existing property is updated in place, and a new one is added only when
					// none exists, so each file keeps at most one property with this id.
					Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property pluginWeb_Property = fileWeb.GetPropertyIfExists(this.GetMasterId());
					if (pluginWeb_Property != null)
					{
						pluginWeb_Property.TextValue = text2;
					}
					else
					{
						Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property pluginWeb_Property2 = this.CreatePropertyDefinition();
						pluginWeb_Property2.TextValue = text2;
						fileWeb.Properties.Add(pluginWeb_Property2);
					}
				}
			}
		}
		if (this.ShouldRefresh())
		{
			this.SetLoaded(true);
		}
	}

	protected override bool TrySetValue(UploadPluginBase y, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File fileWeb, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property pluginWeb_Property, object sv, ref string er)
	{
		throw new NotImplementedException(StringTable.Get(1874077815));
	}

	public override bool ValidateFiles(UploadPluginBase y, List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> lsa)
	{
		throw new NotImplementedException(StringTable.Get(1874077815));
	}

	public override string GetDisplayValue(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File fileWeb)
	{
		// Calling this before UpdateFiles has loaded values throws instead of returning an empty
		// cell.
		if (!this.IsLoaded())
		{
			throw new PropertyStateException(StringTable.Get(1874077755));
		}
		Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property pluginWeb_Property = fileWeb.GetPropertyIfExists(this.GetMasterId());
		if (pluginWeb_Property != null)
		{
			// A file with no stored value has no property and shows an empty string.
			return pluginWeb_Property.TextValue;
		}
		return string.Empty;
	}

	public override bool IsAvailable(UploadPluginBase y)
	{
		return false;
	}

	public override bool CheckEditable(UploadPluginBase y, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File fileWeb, out string messageOut)
	{
		messageOut = string.Empty;
		return false;
	}

	public override bool IsRequired(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Folder> lfs, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File w)
	{
		return false;
	}

	public override bool TryValidateValue(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File fileWeb, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property f, out string messageOut)
	{
		// Any value is accepted without a message.
		messageOut = string.Empty;
		return true;
	}

	/// <summary>
	/// All eight fields are set only in the constructor and are read back by the matching getters.
	/// </summary>
	private readonly string propertyName;

	private readonly Identifier2 definitionMasterId;

	private readonly PropertyDataType dataType;

	/// <summary>
	/// GetRequiredForAssetTypes returns this list instance itself, so every property definition
	/// built here refers to the same list.
	/// </summary>
	private readonly List<ModelType> requiredForAssetTypes;

	private readonly int columnWidth;

	private readonly int displayOrder;

	private readonly bool canSort;

	private readonly bool shouldRefresh;
}
