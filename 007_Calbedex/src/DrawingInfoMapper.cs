internal static class DrawingInfoMapper
{
    /// <summary>
    /// A null input gives null; only the name, number and external id are copied.
    /// </summary>
    public static TextValues ToDrawingModel(this ViewModels.DrawingInfo drawingInfo)
    {
        if (drawingInfo == null)
        {
            return null;
        }

        TextValues drawingModel = new TextValues();
        drawingModel.SetFirstValue(drawingInfo.DrawingName);
        drawingModel.SetSecondValue(drawingInfo.DrawingNumber);
        drawingModel.SetThirdValue(drawingInfo.DrawingExternalId);

        return drawingModel;
    }
}
