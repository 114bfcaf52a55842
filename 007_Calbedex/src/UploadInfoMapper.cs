/*
 * Maps an upload request onto the UploadInfo view model, and returns null for a null request.
 */
using ViewModels;

internal static class UploadInfoMapper
{
	public static ViewModels.UploadInfo ToUploadInfo(this RequestData request)
	{
		if (request == null)
		{
			return null;
		}

		// The field names change across the mapping; for example, the request's name becomes
		// UploadSlotGuid and its content type becomes BoundingVolume.
		return new ViewModels.UploadInfo
		{
			UploadSlotGuid = request.Name,
			FileName = request.Value,
			FileExternalId = request.Key,
			GeometrySelection = request.GetToken(),
			BoundingVolume = request.GetContentType(),
			DbeData = request.GetBody()
		};
	}
}
