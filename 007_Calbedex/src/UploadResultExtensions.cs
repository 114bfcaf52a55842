using ViewModels = BimApiClient;
internal static class UploadResultExtensions
{
    /// <summary>
    /// Maps the upload result onto a remote resource; a null result gives null.
    /// </summary>
    public static RemoteResource ToUploadResult(this ViewModels.PluginUploadResult result)
    {
        ViewModels.PluginUploadResult pluginUploadResult = result;
        if (pluginUploadResult == null)
        {
            return null;
        }
        return new RemoteResource
        {
            Version = pluginUploadResult.BaseBuildingModelId,
            TokenId = result.BuildingModelId,
            Address = result.BuildingModelExternalId
        };
    }
}
