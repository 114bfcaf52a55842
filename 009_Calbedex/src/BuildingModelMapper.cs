/*
 * Builds a new BuildingModel from an ExportRequest by copying its getter values field by field. A
 * null request gives null.
 */
using System.Collections.Generic;

internal static class BuildingModelMapper
{
	internal static BuildingModel ToBuildingModelDto(this ExportRequest request)
	{
		if (request == null)
		{
			return null;
		}
		BuildingModel model = new BuildingModel();
		model.Name = request.GetFileName();
		model.BuildingModelId = request.GetPosition();
		model.FolderId = request.GetTotal();
		List<MetadataEntry> files = request.GetFiles();
		// Each metadata entry is converted through FromWireValue. A null file list leaves Metadata
		// null rather than making it empty.
		model.Metadata = files != null ? files.ConvertAll<FieldValue>(ValueConverters.FromWireValue) : null;
		model.ModelFile = request.GetIsComplete();
		return model;
	}
}
