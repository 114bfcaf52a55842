/// <summary>
/// Converts in both directions between the 3D building upload model and ViewSize. Polygon count
/// maps to width, room count to height and gross polygon count to depth, and upload info passes
/// through UploadInfoMapper.
/// </summary>
internal static class BuildingModelMapper
{
  public static ViewSize ToUploadModel(this AppModels.BuildingModel3dUpload upload)
  {
    // A null upload gives null, so callers can map optional uploads without checking first.
    if (upload == null)
    {
      return null;
    }
    var result = new ViewSize
    {
      Options = (upload.UploadInfo == null) ? null : UploadInfoMapper.ToLocalUploadInfo(upload.UploadInfo)
    };
    result.SetWidth(upload.PolygonCount);
    result.SetHeight(upload.RoomCount);
    result.SetDepth(upload.GrossPolygonCount);
    return result;

  }
  public static AppModels.BuildingModel3dUpload ToBuildingUpload(this ViewSize size)
  {
    if ((size == null))
    {
      return null;
    }
    var result = new AppModels.BuildingModel3dUpload();
    result.UploadInfo = (size.Options == null) ? null : UploadInfoMapper.ToModelUploadInfo(size.Options);
    result.PolygonCount = size.GetWidth();
    result.RoomCount = size.GetHeight();
    result.GrossPolygonCount = size.GetDepth();
    return result;

  }
}
