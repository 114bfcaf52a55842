/// <summary>
/// Maps drawing info from an upload result between the building model client type and the internal
/// record, in both directions. A null input gives null. Otherwise the external id and id are copied
/// across through the internal record's setter and getter methods.
/// </summary>
internal static class DrawingInfoMapping
{
    public static UploadResultDrawingInfo? ToDrawingRecord(this BuildingApi.BuildingModelClient.UploadResultDrawingInfo? source)
    {
        if (source is null)
            return null;

        var destination = new UploadResultDrawingInfo();

        destination.SetExternalId(source.ExternalID);
        destination.SetId(source.ID);

        return destination;
    }

    public static BuildingApi.BuildingModelClient.UploadResultDrawingInfo? ToUploadDrawingInfo(this UploadResultDrawingInfo? source)
    {
        if (source == null)
            return null;

        var destination = new BuildingApi.BuildingModelClient.UploadResultDrawingInfo();

        destination.ExternalID = source.GetExternalId();
        destination.ID = source.GetId();

        return destination;
    }
}
