internal static class BuildingModelExtensions
{
	/// <summary>
	/// Returns null for null input. Source is mapped only when present.
	/// </summary>
	public static BimApiClient.BuildingModel3dUpload ToBuildingModelUpload(this SelectionState state)
	{
		if (state == null)
		{
			return null;
		}
		BimApiClient.BuildingModel3dUpload upload = new BimApiClient.BuildingModel3dUpload();
		UploadRequest source = state.Source;
		upload.UploadInfo = (source == null) ? null : UploadInfoMapper.ToUploadInfo(source);
		// Start index, end index and step go to the polygon, room and gross polygon counts, in
		// that order.
		upload.PolygonCount = state.GetStartIndex();
		upload.RoomCount = state.GetEndIndex();
		upload.GrossPolygonCount = state.GetStep();
		return upload;
	}
}
