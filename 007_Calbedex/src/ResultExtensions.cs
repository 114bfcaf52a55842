/// <summary>
/// Turns a build-model result into an export issue by copying its building-model id, errors and
/// warnings; a null result gives null rather than an empty issue.
/// </summary>
internal static class ResultExtensions
{
    internal static ExportIssue ToValidationResult(this BuildModelResult result)
    {
        BuildModelResult buildModelResult = result;
        if (buildModelResult == null)
        {
            return null;
        }

        ExportIssue issue = new ExportIssue();
        issue.SetBuildingModelId(buildModelResult.BuildingModelId);
        issue.SetErrors(buildModelResult.Errors);
        issue.SetWarnings(result.Warnings);
        return issue;
    }
}
