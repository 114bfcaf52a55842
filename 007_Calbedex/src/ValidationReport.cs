/*
 * Adds an overall error message and a per-file list of BuildModelResult to FileOperationResult.
 * The list starts empty, not null.
 */
using System.Collections.Generic;

internal sealed class ValidationReport : FileOperationResult
{
    private string _overallError;
    private List<BuildModelResult> _fileValidationResults = new List<BuildModelResult>();

    public string OverallError
    {
        get => _overallError;
        set => _overallError = value;
    }

    public List<BuildModelResult> FileValidationResults
    {
        get => _fileValidationResults;
        set => _fileValidationResults = value;
    }
}
