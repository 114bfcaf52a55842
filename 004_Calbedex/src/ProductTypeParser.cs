/*
 * Turns a deployment name into a ProjectStage, ignoring case; empty input silently yields Prod,
 * and unparseable input logs a warning and yields Prod.
 */
using System;

internal static class ProductTypeParser
{
    public static ProjectStage ParseProductType(string deployment)
    {
        if (string.IsNullOrEmpty(deployment))
        {
            return ProjectStage.Prod;
        }

        object? result = null;
        try
        {
            // Enum.Parse throws on unknown names; the catch leaves result null so the warning path
            // runs.
            result = Enum.Parse(typeof(ProjectStage), deployment, true);
        }
        catch
        {
            // No-Op
        }

        if (result is ProjectStage value)
        {
            return value;
        }

        DiagnosticLogger.LogWarning(
           "Config: The specified deployment is invalid: '" + deployment + "' - using 'Prod'.", null);
        return ProjectStage.Prod;
    }

    public static ProjectStage ParseProductType(this ProductQuery info)
    {
        return ParseProductType(info.Deployment);
    }
}
