using System.Collections.Generic;

/// <summary>
/// Used to indicate the validation results for each file.
/// </summary>
internal sealed class ValidationReport : FileOperationResult
{
    /// <summary>
    /// An error that applies to the whole validation.
    /// </summary>
    public string OverallError { get; set; }

    /// <summary>
    /// A list of validation results for the files.
    /// </summary>
    public List<BuildingModelResult> FileValidationResults { get; set; } = new List<BuildingModelResult>();
}
