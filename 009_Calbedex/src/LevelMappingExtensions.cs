/// <summary>
/// Converts a LevelMapping into an ItemListStore. Converted levels become the primary items and
/// converted elevation mappings the secondary items; a null mapping gives null.
/// </summary>
internal static class LevelMappingExtensions {
    public static ItemListStore? ToMappingModel(this BimApiClient.LevelMapping mapping) {
        if (mapping == null)
            return null;

        ItemListStore result = new ItemListStore();
        // A null Levels or ElevationMappings list passes null to the setter rather than an empty
        // list.
        result.SetPrimaryItems(mapping.Levels?.ConvertAll(level => ViewLevelExtensions.ToViewLevelModel(level)));
        result.SetSecondaryItems(mapping.ElevationMappings?.ConvertAll(elevation => ElevationMappingExtensions.ToElevation(elevation)));
        return result;
    }
}
