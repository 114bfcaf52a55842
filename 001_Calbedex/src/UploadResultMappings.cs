/// <summary>
/// Converts upload results in both directions between two client result types and local types.
/// ToLocalUpload puts the base model id into the Roster priority and the model id into its
/// capacity, and converts each drawing with UploadResultMapper; ToUploadResult reads the same
/// fields back. ToBuildingModel stores the base id in Height, the model id in Width and the
/// external id in Label, and ToPluginUploadResult reverses this. Every method returns null for null
/// input, and a null drawing list stays null rather than becoming empty.
/// </summary>
internal static class UploadResultMappings
{
    public static Roster ToLocalUpload(this App.Assets.Columns.CadModelClient.UploadResult result)
    {
        if (result == null)
        {
            return null;
        }
        Roster roster = new Roster();
        roster.SetPriority(result.BuildingModelBaseID);
        roster.SetCapacity(result.BuildingModelID);
        roster.SetEntries(result.Drawings?.ConvertAll<TitledOrder>(UploadResultMapper.ToDrawingRecord));
        return roster;
    }

    public static ConfigurationValues ToBuildingModel(this BimApiClient.PluginUploadResult result)
    {
        if (result == null)
        {
            return null;
        }
        return new ConfigurationValues
        {
            Height = result.BaseBuildingModelId,
            Width = result.BuildingModelId,
            Label = result.BuildingModelExternalId
        };
    }

    public static App.Assets.Columns.CadModelClient.UploadResult ToUploadResult(this Roster roster)
    {
        if (roster == null)
        {
            return null;
        }
        return new App.Assets.Columns.CadModelClient.UploadResult
        {
            BuildingModelBaseID = roster.Priority(),
            BuildingModelID = roster.Capacity(),
            Drawings = roster.GetEntries()?.ConvertAll<App.Assets.Columns.CadModelClient.UploadResultDrawingInfo>(UploadResultMapper.ToUploadResult)
        };
    }

    public static BimApiClient.PluginUploadResult ToPluginUploadResult(this ConfigurationValues values)
    {
        if (values == null)
        {
            return null;
        }
        return new BimApiClient.PluginUploadResult
        {
            BaseBuildingModelId = values.Height,
            BuildingModelId = values.Width,
            BuildingModelExternalId = values.Label
        };
    }
}
