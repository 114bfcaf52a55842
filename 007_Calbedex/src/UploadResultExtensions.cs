/*
 * Maps an upload result from the API client onto a remote resource: the base model id goes to
 * Version, the model id to TokenId and the external id to Address. A null result maps to null.
 */
using ViewModels = BimApiClient;
internal static class UploadResultExtensions
{
    public static RemoteResource ToUploadResult(this ViewModels.PluginUploadResult result)
    {
        if (result == null)
        {
            return null;
        }
        return new RemoteResource
        {
            Version = result.BaseBuildingModelId,
            TokenId = result.BuildingModelId,
            Address = result.BuildingModelExternalId
        };
    }
}
