/// <summary>
/// Converts a BuildingModelResult into ViewFilterSettings, copying its model id, errors and
/// warnings into id, names and tags; a null result gives null.
/// </summary>
internal static class BuildingResultMapping
{
    internal static ViewFilterSettings ToResult(this BuildingModelResult result)
    {
        if (result == null)
            return null;

        ViewFilterSettings settings = new ViewFilterSettings();
        settings.SetId(result.BuildingModelId);
        settings.SetNames(result.Errors);
        settings.SetTags(result.Warnings);
        return settings;
    }
}
