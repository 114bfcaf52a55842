/*
 * Converts level mappings both ways between the internal LevelMappingModel and two data-object
 * types, one from the server API and one from the CAD model client. Each conversion returns null
 * for null input. Otherwise it copies levels and elevation mappings item by item, using converters
 * from ViewLevelExtensions and ElevationMappingConverters.
 */
using Autodesk.Revit.DB;
using ServerApi = App.Server.Api;
using CadModelClient = App.Cad.Api.CadModelClient;

/// <summary>
/// Bi-directional Extension class between request/response data and the level mapping model
/// </summary>
internal static class LevelMappingMapper
{
    /// <summary>
    /// To model type
    /// </summary>
    public static LevelMappingModel ToModel(this ServerApi.LevelMapping mapping)
    {
        if (mapping == null)
        {
            return null;
        }

        LevelMappingModel result = new LevelMappingModel();
        // When the source list is null, the null-conditional skips ConvertAll and the setter
        // receives null, so the model can hold null lists.
        result.SetLevels(mapping.Levels?.ConvertAll(ViewLevelExtensions.ToModelLevel));
        result.SetElevationMappings(mapping.ElevationMappings?.ConvertAll(ElevationMappingConverters.ToElevationModel));

        return result;
    }

    /// <summary>
    /// Uses the same steps as the server overload, so a change to one should usually be matched in
    /// the other.
    /// </summary>
    public static LevelMappingModel ToModel(this CadModelClient.LevelMapping mapping)
    {
        if (mapping == null)
        {
            return null;
        }

        LevelMappingModel result = new LevelMappingModel();
        result.SetLevels(mapping.Levels?.ConvertAll(ViewLevelExtensions.ToModelLevel));
        result.SetElevationMappings(mapping.ElevationMappings?.ConvertAll(ElevationMappingConverters.ToElevationModel));

        return result;
    }

    /// <summary>
    /// To data object type
    /// </summary>
    public static ServerApi.LevelMapping ToLevelMapping(this LevelMappingModel mapping)
    {
        if (mapping == null)
        {
            return null;
        }

        ServerApi.LevelMapping result = new ServerApi.LevelMapping();
        // A null list in the model stays null in the response rather than becoming empty.
        result.Levels = mapping.GetLevels()?.ConvertAll(ViewLevelExtensions.ToViewLevel); 
        result.ElevationMappings = mapping.GetElevationMappings()?.ConvertAll(ElevationMappingConverters.ToResponseElevation);

        return result;
    }

    /// <summary>
    /// Works like ToLevelMapping but builds the CAD model client type, so it uses the Alt converter
    /// methods.
    /// </summary>
    public static CadModelClient.LevelMapping ToAltLevelMapping(this LevelMappingModel mapping)
    {
        if (mapping == null)
        {
            return null;
        }

        CadModelClient.LevelMapping result = new CadModelClient.LevelMapping();
        result.Levels = mapping.GetLevels()?.ConvertAll(ViewLevelExtensions.ToAltViewLevel);
        result.ElevationMappings = mapping.GetElevationMappings()?.ConvertAll(ElevationMappingConverters.ToAltResponseElevation);

        return result;
    }

}
