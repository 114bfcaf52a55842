/// <summary>
/// Converts a bounding-volume model into a RecordInfo2 whose identifier is the building model id
/// and whose label is the bounding volume; a null model gives null.
/// </summary>
internal static class BoundingVolumeExtensions
{
    public static RecordInfo2 ToBoundingVolume(this BimApiClient.BoundingVolumeForModel model)
    {
        if (model == null)
        {
            return null;
        }

        var info = new RecordInfo2();
        info.SetIdentifier(model.BuildingModelId);
        info.SetLabel(model.BoundingVolume);
        return info;
    }
}
