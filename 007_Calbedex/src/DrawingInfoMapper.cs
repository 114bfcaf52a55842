/// <summary>
/// Extension method that copies a DrawingInfo's name, number and external id into a new
/// DrawingModel. A null input gives a null result.
/// </summary>
internal static class DrawingInfoMapper
{
    public static DrawingModel ToDrawingModel(this ViewModels.DrawingInfo drawingInfo)
    {
        if (drawingInfo == null)
        {
            return null;
        }

        DrawingModel drawingModel = new DrawingModel();
        drawingModel.SetDrawingName(drawingInfo.DrawingName);
        drawingModel.SetDrawingNumber(drawingInfo.DrawingNumber);
        drawingModel.SetDrawingExternalId(drawingInfo.DrawingExternalId);

        return drawingModel;
    }
}
