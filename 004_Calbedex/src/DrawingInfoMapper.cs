/// <summary>
/// Extension method that copies the name, number and external id of a vu.DrawingInfo into a new
/// DrawingRecord; null input returns null.
/// </summary>
internal static class DrawingInfoMapper
{
	public static DrawingRecord ToRecord(this vu.DrawingInfo drawingInfo)
	{
		if (drawingInfo == null)
		{
			return null;
		}
		DrawingRecord record = new DrawingRecord();
		record.SetDrawingName(drawingInfo.DrawingName);
		record.SetDrawingNumber(drawingInfo.DrawingNumber);
		record.SetDrawingExternalId(drawingInfo.DrawingExternalId);
		return record;
	}
}
