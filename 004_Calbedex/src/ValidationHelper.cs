/*
 * Turns FluentValidation failures into readable text and routes it to logging. LogFailures groups
 * failures by severity, builds one message per group (a header plus one framed block per failure)
 * and sends it to the logger level that matches that severity. GetResultMessage and
 * CollectErrorMessages take the errors of one or more results and list only their non-empty error
 * messages, one per line. The LogResults overloads merge results into a single failure list and
 * pass it on to the overload that takes failures.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FluentValidation;
using FluentValidation.Results;

internal static partial class ValidationHelper
{
    /// <summary>
    /// Only a starting size for the plain message list; the builder still grows past it for longer
    /// output.
    /// </summary>
    private static readonly int MaxInitialTextBuilderCapacity = 500;

    public static void LogFailures(
        List<ValidationFailure> failures,
        object? componentName,
        object? metadata)
    {
        // A null or empty list returns without logging anything, so no message with just a header
        // is ever written.
        if (failures == null || failures.Count == 0)
        {
            return;
        }

        // Without a component name the header is empty, but AppendLine(header) still writes it, so
        // the message starts with a blank line.
        var header = componentName != null ? string.Format(StringTable.Get(-1170436802), componentName) : string.Empty;

        // For example, two Error failures and one Warning give two messages: an error-level one
        // holding two blocks and a warning-level one holding one.
        var issuesBySeverity = failures.GroupBy(f => f.Severity);
        foreach (var issueWithSeverity in issuesBySeverity)
        {
            var logMessage = FormatValidationResultsErrorMessages(issueWithSeverity, header, metadata);
            LogMessageWithIssueSeverity(issueWithSeverity.Key, logMessage);
        }
    }

    private static string FormatValidationResultsErrorMessages(IEnumerable<ValidationFailure> results, string header, object? metadata)
    {
        ValidationFailure result = default;
        var stringBuilder = new StringBuilder().AppendLine(header);
        foreach (var validationResult in results)
        {
            result = validationResult;
            // The metadata object is searched for a value under the failure's PropertyName, and
            // that value is shown next to the failure.
            var metadataValueWithPropertyName = GetMetadataValueWithPropertyName(metadata, result.PropertyName);
            AppendValidationResultToStringBuilder(result, stringBuilder, metadataValueWithPropertyName);
        }

        return stringBuilder.ToString();
    }

    private static string GetMetadataValueWithPropertyName(object? metadata, string propertyName)
    {
        if (metadata == null)
        {
            return string.Empty;
        }

        // Any exception from the lookup gives an empty string instead, so the labeled line for it
        // is dropped and logging still goes on.
        try
        {
            return AppPaths.GetPropertyValue(metadata, propertyName)?.ToString() ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    private static void LogMessageWithIssueSeverity(
        Severity severity,
        string message)
    {
        switch (severity)
        {
            case Severity.Error:
                DiagnosticLogger.LogError(message, null);
                break;
            case Severity.Warning:
                DiagnosticLogger.LogWarning(message, null);
                break;
            case Severity.Info:
                DiagnosticLogger.LogInfo(message, null);
                break;
            // Any severity other than Error, Warning or Info is logged at debug level.
            default:
                DiagnosticLogger.LogDebug(message, null);
                break;
        }
    }

    public static string GetResultMessage(ValidationResult validationResults)
    {
        var validationResultWithSuccession = new List<ValidationResult> { validationResults };
        return CollectErrorMessages(validationResultWithSuccession);
    }

    public static string CollectErrorMessages(List<ValidationResult> validationResults)
    {
        var validationFailures = new List<ValidationFailure>();
        // The Errors of every result are joined in list order; results with no errors add nothing.
        validationResults.ForEach(x => validationFailures.AddRange(x.Errors));
        var formattedText = FormatValidationResultsErrorMessages(validationFailures);
        return formattedText;
    }

    public static bool IsTrueString(string input)
    {
        // Only the input is lowercased, so it must not be null, and it must equal the table string
        // exactly after that.
        if (input.ToLower() == StringTable.Get(-1170436861))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Handles the validation outcome for a single <see cref="ValidationResult"/>.
    /// </summary>
    /// <param name="validationResult">The validation result to process.</param>
    /// <param name="errorSink">The sink that receives the failures.</param>
    public static void LogResults(ValidationResult validationResult, ErrorSink errorSink)
    {
        LogResults(new List<ValidationResult>() { validationResult }, errorSink);
    }

    /// <summary>
    /// Handles validation outcomes for a collection of <see cref="ValidationResult"/>.
    /// </summary>
    /// <param name="validationResults">The list of validation results to process.</param>
    /// <param name="errorSink">The sink that receives the failures.</param>
    public static void LogResults(List<ValidationResult> validationResults, ErrorSink errorSink)
    {
        var validationFailures = new List<ValidationFailure>();
        validationResults.ForEach(x => validationFailures.AddRange(x.Errors));
        LogResults(validationFailures, errorSink);
    }

    public static void FlushLog(ErrorSink errorSink)
    {
        Dialogs.Show(errorSink);
    }

    private static string FormatValidationResultsErrorMessages(List<ValidationFailure> validationFailures)
    {
        var stringBuilder = new StringBuilder(MaxInitialTextBuilderCapacity);
        ValidationFailure failure = default;
        foreach (var validationFailure in validationFailures)
        {
            failure = validationFailure;
            // Null or empty messages are skipped, so for messages "A", "" and "B" the result is
            // "A" and "B" on two lines with no blank line between them.
            if (string.IsNullOrEmpty(failure.ErrorMessage))
            {
                continue;
            }

            stringBuilder.AppendLine(failure.ErrorMessage);
        }

        return stringBuilder.ToString();
    }

    private static void AppendValidationResultToStringBuilder(
        ValidationFailure validationResult,
        StringBuilder stringBuilder,
        string metadataValueWithPropertyName)
    {
        // Each block opens and closes with a fixed line; the labeled lines between them appear
        // only when their value is non-empty.
        stringBuilder.AppendLine(StringTable.Get(-1170436756));
        stringBuilder.AppendLabeledLine(StringTable.Get(-1170436770), string.Format(StringTable.Get(-1170382042), validationResult.Severity));
        stringBuilder.AppendLabeledLine(StringTable.Get(-1170436696), validationResult.ErrorMessage);
        stringBuilder.AppendLabeledLine(StringTable.Get(-1170436686), validationResult.ErrorCode);
        stringBuilder.AppendLabeledLine(StringTable.Get(-1170436708), validationResult.PropertyName);
        stringBuilder.AppendLabeledLine(StringTable.Get(-1170436634), metadataValueWithPropertyName);
        // A null AttemptedValue gives null text, so AppendLabeledLine leaves that line out.
        stringBuilder.AppendLabeledLine(StringTable.Get(-1170436624), validationResult.AttemptedValue?.ToString());
        stringBuilder.AppendLine(StringTable.Get(-1170436646));
    }

    internal static void AppendLabeledLine(this StringBuilder stringBuilder, string prefix, string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // A line has the form label, separator, value; for example, a missing ErrorCode means no
        // line for it at all.
        stringBuilder.AppendLine(prefix + StringTable.Get(-1170361218) + text);
    }
}
