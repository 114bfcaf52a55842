/// <summary>
/// Maps a plugin upload result to a ByteRange: the base model id goes into End, the model id into
/// Start and the external id into Hash; null maps to null.
/// </summary>
internal static class PluginUploadResultMapper
{
    public static ByteRange ToUploadResult(this BimApiClient.PluginUploadResult result)
    {
        if (result == null)
        {
            return null;
        }

        var range = new ByteRange();
        range.End = result.BaseBuildingModelId;
        range.Start = result.BuildingModelId;
        range.Hash = result.BuildingModelExternalId;
        return range;
    }
}
