/*
 * Turns a PluginConfig into a PluginWeb_File for the upload dialog, and fills in mapping details
 * from a cached ProjectInfoRecord. CreateFile builds the file name from DisplayName. Both the
 * rooms export setting and the preview selections depend on whether StoreProvider reports a
 * facility project or the model has tags. ApplySource passes its first three arguments to
 * ApplyItemMetadata and ignores buildingModelId_. ApplyMetadata marks the file as mapped to an
 * existing record and copies that record's ids, title and upload time.
 */
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class PluginFileMapper2 : FileUploadMapper<PluginConfig, ProjectInfoRecord>
{
	/// <summary>
	/// Convert to model object.
	/// </summary>
	public override PluginWeb_File CreateFile(PluginConfig calbedex_BuildingModel)
	{
		PluginWeb_File pluginWeb_File = new PluginWeb_File();
		pluginWeb_File.NativeCadName = calbedex_BuildingModel.DisplayName;
		pluginWeb_File.Title = calbedex_BuildingModel.Name;
		pluginWeb_File.FileName = GetFileName(calbedex_BuildingModel.DisplayName);
		pluginWeb_File.NativeFileGuid = calbedex_BuildingModel.Guid;
		pluginWeb_File.FileAssetType = ModelType.Model;
		// When IsFacilityProject() is true rooms export is always on; otherwise it is on only if the model has
		// tags. The count is passed either way.
		pluginWeb_File.RoomsExport = (StoreProvider.IsFacilityProject() ? new Calbedex.Plugins.Core.Client.Shared.Models.KeyValueBooleanNumber(true, calbedex_BuildingModel.GetTags().Count) : new Calbedex.Plugins.Core.Client.Shared.Models.KeyValueBooleanNumber(calbedex_BuildingModel.GetTags().Count > 0, calbedex_BuildingModel.GetTags().Count));
		// Uses the same condition as RoomsExport, so a RoomExport preview entry is present exactly
		// when rooms export is turned on.
		pluginWeb_File.PreviewSelections = CreatePreviewSelections(calbedex_BuildingModel);
		return pluginWeb_File;
	}

	public override void
		ApplySource(
			PluginWeb_File calbedex_Model,
			ICalbedexUser buildingStructure,
			IHostServices cachedFile,
			Identifier2? buildingModelId_ = default)
	{
		ApplyItemMetadata(calbedex_Model, buildingStructure, cachedFile);
	}

	public override void ApplyMetadata(PluginWeb_File web_Model, ProjectInfoRecord buildingModelFromCache)
	{
		web_Model.FileMappingState = FileMappingState.MappedToExisting;
		web_Model.BuildingModelExternalId = buildingModelFromCache.GetTitle();
		// The record's GetLength value serves as the building model id.
		web_Model.BuildingModelId = (Identifier2)buildingModelFromCache.GetLength();
		// The creation time is converted to local time before it is formatted with a format string
		// from StringTable.
		DateTime dateTime = buildingModelFromCache.GetCreatedAt().ToLocalTime();
		web_Model.LastUpload = dateTime.ToString(StringTable.kjf(1874098455));
		web_Model.ExistingBimTitle = buildingModelFromCache.GetDescription();
	}

	private static string GetFileName(
		string nativeCadName
		)
	{
		// The sanitized name gets the original name's extension, so sanitizing cannot lose the
		// extension.
		return AppendExtension(AppUtilities.SanitizeFileName(nativeCadName), nativeCadName);
	}

	private static string AppendExtension(
		string upload,
		string nativeCadName
		)
	{
		// Path.GetExtension includes the leading dot and returns empty when there is none; every
		// string ends with an empty string, so nothing is then appended.
		string extension = Path.GetExtension(nativeCadName);
		upload = AppUtilities.StripKnownSuffix(upload);
		// The extension is added only when the stripped name does not already end with it, which
		// avoids a doubled extension. A null name is returned unchanged.
		if (upload != null && !upload.EndsWith(extension))
		{
			upload += extension;
		}
		return upload;
	}

	private List<PluginWeb_PreviewSelection> CreatePreviewSelections(PluginConfig calbedex_BuildingModel)
	{
		List<PluginWeb_PreviewSelection> list = new List<PluginWeb_PreviewSelection>();
		if (StoreProvider.IsFacilityProject() || calbedex_BuildingModel.GetTags().Any())
		{
			list.Add(new PluginWeb_PreviewSelection
			{
				Id = PreviewSelectionId.RoomExport,
				IsEnabled = true,
				DisplayText = MessageCatalog.MessageTemplate147.Render(),
				Selected = true
			});
		}
		return list;
	}
}
