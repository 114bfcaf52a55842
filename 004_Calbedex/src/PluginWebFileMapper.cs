/*
 * Maps a source model file to the upload dialog's file DTO, applies the details of an existing
 * model it is mapped onto, and passes file context on to ApplyFileData. CreateFile fills in the
 * names, GUID and model asset type, derives the rooms-export flag and tag count, and builds the
 * preview selections. The facility-project flag and the presence of tags decide both the
 * rooms-export flag and the preview selections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PluginWebFileMapper : FileUploadMapper<SourceFile, BimModel>
{
	public override PluginWeb_File CreateFile(SourceFile newFileRevision)
	{
		PluginWeb_File pluginWeb_File = new PluginWeb_File();
		pluginWeb_File.NativeCadName = newFileRevision.uuy;
		pluginWeb_File.Title = newFileRevision.Name;
		pluginWeb_File.FileName = GetCheckedFileName(newFileRevision.uuy);
		pluginWeb_File.NativeFileGuid = newFileRevision.Guid;
		pluginWeb_File.FileAssetType = ViewKind.Model;
		bool roomsExport;
		// With the flag on, rooms export is always enabled even when the file has no entries from
		// GetTags; the count is still reported.
		if (!FeatureFlags.IsFacilityProject())
		{
			roomsExport = newFileRevision.GetTags().Count > 0;
		}
		else
		{
			roomsExport = true;
		}

		pluginWeb_File.RoomsExport = new KeyValueBooleanNumber(roomsExport, newFileRevision.GetTags().Count);
		pluginWeb_File.PreviewSelections = CreatePreviewSelections(newFileRevision);
		return pluginWeb_File;
	}

	public override void SetFileContext(PluginWeb_File pluginWebFile, IFileGroupItem fileGroupItem, IProjectCatalog projectCatalog, EntityId? userId = default(EntityId?))
	{
		// The user id argument is not used.
		ApplyFileData(pluginWebFile, fileGroupItem, projectCatalog);
	}

	public override void ApplyInput(PluginWeb_File dto, BimModel model)
	{
		dto.FileMappingState = FileMappingState.MappedToExisting;
		dto.BuildingModelExternalId = model.GetTitle();
		dto.BuildingModelId = (EntityId)model.GetLength();
		PluginWeb_File pluginWeb_File = dto;
		// The creation time is converted to local time before it is formatted for display.
		DateTime dateTime = model.GetCreatedAt().ToLocalTime();
		pluginWeb_File.LastUpload = dateTime.ToString(StringTable.qlt(-1170391065));
		dto.ExistingBimTitle = model.GetDescription();
	}

	private static string GetCheckedFileName(string temporaryFilePath)
	{
		string name = AppPaths.SanitizeFileName(temporaryFilePath);
		return AppendExtension(name, temporaryFilePath);
	}

	private static string AppendExtension(string name, string fileName)
	{
		string extension = Path.GetExtension(fileName);
		name = AppPaths.StripKnownSuffix(name);
		if (name != null)
		{
			// The extension is appended only when it is missing. A stripped name "model" from a
			// path ending in ".ext" becomes "model.ext", while "model.ext" stays as it is. A path
			// with no extension gives an empty extension, which every string ends with, so nothing
			// is added.
			if (!name.EndsWith(extension))
			{
				name += extension;
			}
		}

		return name;
	}

	private List<PluginWeb_PreviewSelection> CreatePreviewSelections(SourceFile fileRevision)
	{
		List<PluginWeb_PreviewSelection> list = new List<PluginWeb_PreviewSelection>();
		// Yields a single enabled, preselected entry with id 1 when the facility flag is on or the
		// file has tags; otherwise the list is empty.
		if (FeatureFlags.IsFacilityProject() || fileRevision.GetTags().Any())
		{
			PluginWeb_PreviewSelection previewSelection = new PluginWeb_PreviewSelection();
			previewSelection.Id = (PreviewSelectionId)1;
			previewSelection.IsEnabled = true;
			previewSelection.DisplayText = ErrorFactory.ErrorMessage147.Render();
			previewSelection.Selected = true;
			list.Add(previewSelection);
		}

		return list;
	}
}
