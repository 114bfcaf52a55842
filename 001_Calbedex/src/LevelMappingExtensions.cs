/*
 * Translates level mappings between the local SceneData and two external LevelMapping shapes, one
 * from AppModels and one from CadModelClient. Each direction turns null input into null output.
 * Levels map to scene layers and elevation mappings map to markers, converted element by element
 * through ViewLevelMappings and ElevationMappingExtensions. The ?. operator passes a missing list
 * through as null instead of an empty list.
 */
using App.Assets.Columns;

/// <summary>
/// The level mapping extensions.
/// </summary>
internal static class LevelMappingExtensions
{
    /// <summary>
    /// Converts a level mapping to the local scene data.
    /// </summary>
    /// <param name="levelMappingResource">
    /// The level mapping resource.
    /// </param>
    /// <returns>
    /// The <see cref="SceneData"/>.
    /// </returns>
    public static SceneData ToLocalLevelMapping(
        this AppModels.LevelMapping levelMappingResource)
    {
        // A null resource gives null rather than an empty SceneData, so callers must check the
        // result.
        if (levelMappingResource == null)
        {
            return null;
        }

        var mapping = new SceneData();
        // ConvertAll keeps the count and order of the levels. When Levels is null, SetLayers
        // receives null.
        mapping.SetLayers(
            levelMappingResource.Levels?.ConvertAll(
                viewLevel => ViewLevelMappings.ToLocalView(viewLevel)));
        mapping.SetMarkers(
            levelMappingResource.ElevationMappings?
                .ConvertAll(levelsElevationMapping => ElevationMappingExtensions.ToModel(levelsElevationMapping)));

        return mapping;
    }

    /// <summary>
    /// This is the same conversion for the CadModelClient shape. The overload is picked by the
    /// receiver's static type.
    /// </summary>
    public static SceneData ToLocalLevelMapping(
        this CadModelClient.LevelMapping levelMappingResource)
    {
        if (levelMappingResource == null)
        {
            return null;
        }

        var mapping = new SceneData();
        mapping.SetLayers(
            levelMappingResource.Levels?.ConvertAll(
                viewLevel => ViewLevelMappings.ToLocalView(viewLevel)));
        mapping.SetMarkers(
            levelMappingResource.ElevationMappings?
                .ConvertAll(levelsElevationMapping => ElevationMappingExtensions.ToModel(levelsElevationMapping)));

        return mapping;
    }

    /// <summary>
    /// Converts the local scene data to a level mapping.
    /// </summary>
    /// <param name="levelMappingResource">
    /// The level mapping resource.
    /// </param>
    /// <returns>
    /// The <see cref="AppModels.LevelMapping"/>.
    /// </returns>
    public static AppModels.LevelMapping ToApiLevelMapping(
        this SceneData levelMappingResource)
    {
        if (levelMappingResource == null)
        {
            return null;
        }

        // A null list from GetLayers or GetMarkers leaves the matching property null.
        var mapping = new AppModels.LevelMapping
                          {
                              Levels =
                                  levelMappingResource.GetLayers()?.ConvertAll(
                                      viewLevel => ViewLevelMappings.ToPluginViewLevel(viewLevel)),
                              ElevationMappings =
                                  levelMappingResource.GetMarkers()?
                                      .ConvertAll(levelsElevationMapping => ElevationMappingExtensions.ToElevationMapping(levelsElevationMapping))
                          };

        return mapping;
    }

    public static CadModelClient.LevelMapping ToSchemaLevelMapping(
        this SceneData levelMappingResource)
    {
        if (levelMappingResource == null)
        {
            return null;
        }

        // Mirrors ToApiLevelMapping but uses the external and service converters that the
        // CadModelClient types need.
        var mapping = new CadModelClient.LevelMapping()
                          {
                              Levels =
                                  levelMappingResource.GetLayers()?.ConvertAll(
                                      viewLevel => ViewLevelMappings.ToExternalViewLevel(viewLevel)),
                              ElevationMappings =
                                  levelMappingResource.GetMarkers()?
                                      .ConvertAll(levelsElevationMapping => ElevationMappingExtensions.ToServiceMapping(levelsElevationMapping))
                          };

        return mapping;
    }
}
