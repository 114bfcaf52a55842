internal static class BuildingModelExtensions
{
	/// <summary>
	/// Returns null for null input. The upload info is mapped only when present.
	/// </summary>
	public static BimApiClient.BuildingModel3dUpload ToBuildingModelUpload(this SelectionState state)
	{
		if (state == null)
		{
			return null;
		}
		BimApiClient.BuildingModel3dUpload upload = new BimApiClient.BuildingModel3dUpload();
		UploadRequest source = state.UploadInfo;
		upload.UploadInfo = (source == null) ? null : UploadInfoMapper.ToUploadInfo(source);
		// The polygon, room and gross polygon counts go to the upload's counts of the same
		// names.
		upload.PolygonCount = state.GetPolygonCount();
		upload.RoomCount = state.GetRoomCount();
		upload.GrossPolygonCount = state.GetGrossPolygonCount();
		return upload;
	}
}
