/// <summary>
/// Copies the drawing's name, number and external id into a new DrawingInfo_TRY through its
/// setters, and maps a null source to null.
/// </summary>
internal static class DrawingInfoMapper
{
    public static DrawingInfo_TRY? ToSheetModel(this SolroLio.Shared.Models.DrawingInfo e)
    {
        if (e == null)
            return null;

        DrawingInfo_TRY result = new DrawingInfo_TRY();
        result.SetDrawingName(e.DrawingName);
        result.SetDrawingNumber(e.DrawingNumber);
        result.SetDrawingExternalId(e.DrawingExternalId);
        return result;
    }
}
