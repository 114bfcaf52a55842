/*
 * Copies between upload drawing info and TitledOrder in both directions, mapping ExternalID to the
 * title and ID to the order; a null input gives null.
 */
using App.Assets.Columns;

internal static class UploadResultMapper
{
    public static TitledOrder ToDrawingRecord(this CadModelClient.UploadResultDrawingInfo a)
    {
        if (a == null)
            return null;

        var record = new TitledOrder();
        record.SetTitle(a.ExternalID);
        record.SetOrder(a.ID);
        return record;
    }

    public static CadModelClient.UploadResultDrawingInfo ToUploadResult(this TitledOrder a)
    {
        if (a == null)
            return null;

        return new CadModelClient.UploadResultDrawingInfo()
        {
            ExternalID = a.GetTitle(),
            ID = a.GetOrder()
        };
    }
}
