using ViewModels;

internal static class ViewBuildingModelExtensions
{
	/// <summary>
	/// Maps a model into a record for the service; a null model gives null and a null uncommitted
	/// info gives a null owner.
	/// </summary>
	public static WorkItemRecord ToBuildingModel(this ViewBuildingModel model)
	{
		if (model == null)
		{
			return null;
		}
		WorkItemRecord record = new WorkItemRecord();
		record.SetId(model.Id);
		record.SetCode(model.ModelExternalId);
		record.SetName(model.FileName);
		record.SetCreatedAt(model.UploadDate);
		record.SetDescription(model.PackagePath);
		record.SetNumber(model.GeometrySelection);
		record.SetTitle(model.FileExternalId);
		UncommittedModelInfo uncommittedModelInfo = model.UncommittedModelInfo;
		record.SetOwner((uncommittedModelInfo == null) ? null : ModelInfoExtensions.ToRecord(uncommittedModelInfo));
		record.SetStatus(model.BoundingVolume);
		record.SetParentId(model.BuildingId);
		record.SetCategory(DrawingInfoMapper.ToDrawingModel(model.DrawingInfo));
		return record;
	}
}
