internal static class ViewCaptureExtensions
{
	public static FileMeta ToCaptureGroup(this BimApiClient.ViewCaptureGroup e)
	{
		if (e == null) return null;

		FileMeta meta = new FileMeta();
		meta.SetSize(e.ID);
		meta.SetName(e.Name);

		return meta;
	}
}
