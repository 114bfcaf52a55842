/*
 * Supplies the folder column of the upload property grid: each file's folder is shown as a path,
 * and it can be edited only when the project has folder access and the file is unmapped or new.
 * UpdateFiles sets the per-file IsEditable flag and fills locked files with their stored path.
 * CheckEditable reads that flag back. TrySetValue turns a folder id into a path through the upload
 * model's folder list and writes both to the file. ValidateFiles sends every file's folder id to
 * the host and reports what the host returns as per-file errors or warnings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class FolderPropertyProvider : BoxProperty
{
	public override string GetPropertyName() => MessageCatalog.MessageTemplate154.Render();

	public override Identifier2 GetMasterId()
	{
		return Identifier2.Boxxe_FileCategory;
	}

	public override List<ModelType> GetRequiredForAssetTypes()
	{
		return new List<ModelType>
		{
			ModelType.Model,
			ModelType.IFC,
			ModelType.Drawing,
			ModelType.View
		};
	}

	public override int GetColumnWidth()
	{
		return 350;
	}

	public override int GetSortPriority()
	{
		return 3;
	}

	public override bool CanSort()
	{
		return true;
	}

	public override PropertyDataType GetPropertyType()
	{
		return PropertyDataType.Folder;
	}

	public override string GetNonEditableReason() => MessageCatalog.MessageTemplate155.Render();

	/// <summary>
	/// TextValue and DropdownValue start as null; UpdateFiles fills TextValue for locked files and
	/// TrySetValue fills it after an edit.
	/// </summary>
	public override Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property CreatePropertyDefinition()
	{
		Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property pluginWeb_Property = new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property();
		pluginWeb_Property.PropertyName = this.GetPropertyName();
		pluginWeb_Property.PropertyDefinitionMasterID = this.GetMasterId();
		pluginWeb_Property.PropertyType = this.GetPropertyType();
		pluginWeb_Property.TextValue = null;
		pluginWeb_Property.RequiredForAssetTypes = this.GetRequiredForAssetTypes();
		pluginWeb_Property.DropdownValue = null;
		return pluginWeb_Property;
	}

	public override void UpdateFiles(UploadPluginBase g, List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> web_Files)
	{
		foreach (Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File item in web_Files)
		{
			// Files without this property are skipped, so their editable flag and text are left as
			// they were.
			Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property pluginWeb_Property = this.GetFileProperty(item);
			if (pluginWeb_Property == null)
			{
				continue;
			}
			// A file stays editable only while the project has folder access and the file's mapping state
			// is unset or New. Every other case falls through and gets locked.
			if (StoreProvider.HasFolders())
			{
				// GetValueOrDefault turns a null mapping state into the default value, so a file
				// with no state counts as unset and stays editable.
				Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState fileMappingState = item.FileMappingState.GetValueOrDefault();
				if (fileMappingState == default(Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState) || fileMappingState == Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.New)
				{
					pluginWeb_Property.IsEditable = true;
					continue;
				}
			}
			pluginWeb_Property.IsEditable = false;
			// A locked file shows its stored BoxData.Path, so the column still reads correctly
			// when no edit is possible.
			pluginWeb_Property.TextValue = item.BoxData.Path;
		}
	}

	public override bool CheckEditable(UploadPluginBase g, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File f, out string messageOut)
	{
		messageOut = string.Empty;
		// Without folder access editing is blocked for every file, whatever flag the property carries.
		// The caller receives the reason in messageOut.
		if (!StoreProvider.HasFolders())
		{
			messageOut += StringTable.Get(1874079233);
			return false;
		}
		// From here the answer is the IsEditable flag set in UpdateFiles; a file without the
		// property is refused with an empty message.
		Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property property = this.GetFileProperty(f);
		if (property == null)
		{
			return false;
		}
		return property.IsEditable;
	}

	public override bool IsRequired(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Folder> f, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File w)
	{
		return true;
	}

	/// <summary>
	/// Uses the same folder-access check that gates editing, so the column appears exactly when
	/// editing can be possible.
	/// </summary>
	public override bool IsAvailable(UploadPluginBase r)
	{
		return StoreProvider.HasFolders();
	}

	protected override bool TrySetValue(UploadPluginBase g, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File fileWeb, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property pluginWeb_Property, object sv, ref string er)
	{
		if (pluginWeb_Property == null)
		{
			er = StringTable.Get(1874095919) + fileWeb.NativeCadName + StringTable.Get(1874078993);
			return false;
		}
		// A locked property is left untouched: er names the file, and the call still returns true.
		if (!pluginWeb_Property.IsEditable)
		{
			er = StringTable.Get(1874079229) + fileWeb.NativeCadName;
			return true;
		}
		Identifier2 value;
		// The incoming value is converted to a string and parsed as a folder id, so both "42" and
		// the number 42 select folder 42; text that does not parse is echoed back in er.
		if (!Identifier2.TryParse(Convert.ToString(sv), out value))
		{
			er = StringTable.Get(1874079121) + Convert.ToString(sv);
			return false;
		}
		// The id is resolved against the folders of the current upload model; an empty path means
		// the id matches no known folder, and it is reported with the id formatted into the
		// message.
		string text = FolderPath.BuildPath(new Identifier2?(value), g.UploadModel().GetFolders());
		if (string.IsNullOrEmpty(text))
		{
			er = string.Format(StringTable.Get(1874079050), value);
			return false;
		}
		// The folder id, the stored path and the displayed text are written together so the file
		// data and the grid cell stay in step.
		fileWeb.BoxData.FolderId = (long)value;
		fileWeb.BoxData.Path = text;
		pluginWeb_Property.TextValue = text;
		return true;
	}

	public override string GetDisplayValue(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File fileWeb)
	{
		Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property pluginWeb_Property = this.GetFileProperty(fileWeb);
		if (pluginWeb_Property != null)
		{
			return pluginWeb_Property.TextValue;
		}
		return string.Empty;
	}

	public override bool ValidateFiles(UploadPluginBase g, List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> lsa)
	{
		// The projection is lazy, so the foreach and the later ToList each build their own
		// ExportOptions from lsa.
		IEnumerable<ExportOptions> options = lsa.Select(file =>
		{
			ExportOptions exportOptions = new ExportOptions();
			exportOptions.SetLabel(file.FileName);
			// A file with no folder id is sent as -1; a file in folder 42 is sent as 42.
			exportOptions.SetSize((long)(file.BoxData.FolderId ?? (Identifier2)(-1L)));
			exportOptions.SetDescription(file.NativeFileGuid);
			return exportOptions;
		});
		foreach (ExportOptions aha in options)
		{
			g.SendWarningForFile(aha.GetDescription(), string.Empty, StringTable.Get(1874079024));
			g.SendErrorForFile(aha.GetDescription(), string.Empty, StringTable.Get(1874079024));
		}
		ReportOptions ge = g.ResolveSyncResult(options.ToList<ExportOptions>());
		// A null result from the host counts as a failed validation.
		if (ge == null)
		{
			return false;
		}
		// Primary options and attributes are reported as errors and extras as warnings, each keyed
		// by the file the host names.
		if (ge.GetPrimaryOptions() != null && ge.GetPrimaryOptions().Any<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString>())
		{
			foreach (Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString keyValueStringString in ge.GetPrimaryOptions())
			{
				g.SendErrorForFile(keyValueStringString.Key, keyValueStringString.Value, StringTable.Get(1874079024));
			}
		}
		if (ge.GetAttributes() != null && ge.GetAttributes().Any<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString>())
		{
			foreach (Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString keyValueStringString2 in ge.GetAttributes())
			{
				g.SendErrorForFile(keyValueStringString2.Key, keyValueStringString2.Value, StringTable.Get(1874079024));
			}
		}
		if (ge.GetExtras() != null && ge.GetExtras().Any<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString>())
		{
			foreach (Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString keyValueStringString3 in ge.GetExtras())
			{
				g.SendWarningForFile(keyValueStringString3.Key, keyValueStringString3.Value, StringTable.Get(1874079024));
			}
		}
		// True is returned whenever the host answered, even if errors were just reported for some
		// files.
		return true;
	}
}
