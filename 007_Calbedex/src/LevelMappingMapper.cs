/// <summary>
/// Extension that converts a nullable view-model level mapping into a LevelMappingItem. Null input
/// returns null, and null Levels or ElevationMappings are passed to the setters as null.
/// </summary>
internal static class LevelMappingMapper
{
    public static LevelMappingItem? ToLevelMappingModel(this ViewModels.LevelMapping? levelMapping)
    {
        if (levelMapping == null)
            return null;

        LevelMappingItem levelMappingItem = new ();
        levelMappingItem.SetLevels(levelMapping.Levels?.ConvertAll(level => ViewLevelMapper.ToLevelModel(level)));
        levelMappingItem.SetElevationMappings(levelMapping.ElevationMappings?.ConvertAll(mapping => ElevationMappingExtensions.ToRecord(mapping)));

        return levelMappingItem;
    }
}
