/// <summary>
/// Extensions for custom classes.
/// </summary>
internal static class ModelMapping
{
    /// <summary>
    /// Converts a Proxy to a Model.
    /// </summary>
    /// <param name="proxy">Proxy to convert.</param>
    /// <returns>Model.</returns>
    internal static BoxPropertyValue ToModelEntity(this FileEntry proxy)
    {
        // A null proxy yields a null model instead of throwing, so callers must check the result.
        if (proxy == null)
        {
            return null;
        }

        // A missing FolderID becomes -1, and a missing MasterID becomes the default of its
        // underlying type before the cast. A null Metadata list stays null; otherwise each entry
        // is converted with RecordMapper.ToRecord.
        var model = new BoxPropertyValue
        {
            MasterID = (EntityId)proxy.MasterID.GetValueOrDefault(),
            ExternalID = proxy.ExternalID,
            FolderID = proxy.FolderID == null ? -1 : (long)proxy.FolderID,
            BuildingModelID = proxy.BuildingModelID,
            BuildingModelBaseID = proxy.BuildingModelBaseID,
            DrawingExternalID = proxy.DrawingExternalID,
            BuildingModelExternalID = proxy.BuildingModelExternalID,
            Name = proxy.Name,
            Version = proxy.Version,
            Path = proxy.Path,
            Metadata = proxy.Metadata?.ConvertAll<IDisplayInfo>(RecordMapper.ToRecord),
        };

        return model;
    }
}
