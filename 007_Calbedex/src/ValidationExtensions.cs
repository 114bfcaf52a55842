/*
 * Converts each file result with ResultExtensions.ToValidationResult. A null report gives null,
 * and a null result list gives null issues.
 */
using Calbedex.Plugins.Core.Core;

internal static class ValidationExtensions
{
	internal static ExportFailure ToValidationReport(this ValidationReport report)
	{
		if (report == null)
		{
			return null;
		}
		ExportFailure failure = new ExportFailure();
		failure.SetOverallError(report.OverallError);
		failure.SetIssues(report.FileValidationResults?.ConvertAll<ExportIssue>(ResultExtensions.ToValidationResult));
		return failure;
	}
}
