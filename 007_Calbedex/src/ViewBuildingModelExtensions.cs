using ViewModels;

internal static class ViewBuildingModelExtensions
{
	/// <summary>
	/// Maps a model into a record for the service; a null model gives null and a null uncommitted
	/// model info gives a null uncommitted model info.
	/// </summary>
	public static WorkItemRecord ToBuildingModel(this ViewBuildingModel model)
	{
		if (model == null)
		{
			return null;
		}
		WorkItemRecord record = new WorkItemRecord();
		record.SetId(model.Id);
		record.SetModelExternalId(model.ModelExternalId);
		record.SetFileName(model.FileName);
		record.SetUploadDate(model.UploadDate);
		record.SetPackagePath(model.PackagePath);
		record.SetGeometrySelection(model.GeometrySelection);
		record.SetFileExternalId(model.FileExternalId);
		UncommittedModelInfo uncommittedModelInfo = model.UncommittedModelInfo;
		record.SetUncommittedModelInfo((uncommittedModelInfo == null) ? null : ModelInfoExtensions.ToRecord(uncommittedModelInfo));
		record.SetBoundingVolume(model.BoundingVolume);
		record.SetBuildingId(model.BuildingId);
		record.SetDrawingInfo(DrawingInfoMapper.ToDrawingModel(model.DrawingInfo));
		return record;
	}
}
