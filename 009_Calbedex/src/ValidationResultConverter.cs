/// <summary>
/// Converts a validation report into an item group
/// </summary>
internal static class ValidationResultConverter
{
    /// <summary>
    /// Copies OverallError into the group name and maps each file result through
    /// BuildingResultMapping.ToResult into a new list; null input returns null, and a null file
    /// list stays null rather than becoming empty.
    /// </summary>
    internal static ItemGroup ToValidationReport(this ValidationReport _result)
    {
        if (_result == null)
        {
            return null;
        }

        ItemGroup result = new ItemGroup();
        result.SetName(_result.OverallError);
        result.SetItems(_result.FileValidationResults == null
            ? null
            : _result.FileValidationResults.ConvertAll<ViewFilterSettings>(BuildingResultMapping.ToResult));

        return result;
    }
}
