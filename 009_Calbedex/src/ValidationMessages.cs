using FluentValidation;
using FluentValidation.Results;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Library of reusable extension methods for Results.ValidationResult objects
/// </summary>
internal static partial class ValidationMessages
{
    private static readonly int InitialCapacity = 500;

    /// <summary>
    /// Writes one log entry per severity group, so a list with both errors and warnings produces
    /// two entries, each with the same header.
    /// </summary>
    public static void LogValidationFailures(List<ValidationFailure> failures, object target, object loggerInstance)
    {
        if (failures == null || failures.Count == 0)
        {
            return;
        }

        // With no target the header line is empty, but it is still written as a blank first line.
        var f = target != null ? $"Error(s) found while validating: {target}" : string.Empty;

        foreach (var x in failures.GroupBy(c => c.Severity))
        {
            var decription = DescribeFailures(x, f, loggerInstance);

            LogBySeverity(x.Key, decription);
        }
    }

    private static string DescribeFailures(IEnumerable<ValidationFailure> failures, string header, object loggerInstance)
    {
        var sb = new StringBuilder().AppendLine(header);

        foreach (var x in failures)
        {
            // The value is read from loggerInstance, not from the validated target, using each
            // failure's property path; when that path fails to resolve, the value is left empty.
            var value = ReadPropertyValue(loggerInstance, x.PropertyName);

            AppendFailureDetails(x, sb, value);
        }

        return sb.ToString();
    }

    private static string ReadPropertyValue(object instance, string propertyName)
    {
        if (instance == null)
        {
            return string.Empty;
        }

        // Any failure while resolving the path is swallowed so that logging one failure can never
        // throw.
        try
        {
            return AppUtilities.ResolvePropertyPath(instance, propertyName)?.ToString() ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    private static void LogBySeverity(Severity severity, string message)
    {
        switch (severity)
        {
            case Severity.Error:
                FileLogger.Error(message, null);
                return;

            case Severity.Warning:
                FileLogger.Warn(message, null);
                return;

            case Severity.Info:
                FileLogger.Info(message, null);
                return;

            // Any severity that has no case of its own falls back to debug level.
            default:
                FileLogger.Debug(message, null);
                return;
        }
    }

    /// <summary>
    /// Returns am overall description on <see cref="ValidationResult"/> with all error messages only.
    /// </summary>
    /// <param name="result">Validation result.</param>
    /// <returns>concatenated errors if any are present, otherwise an empty string.</returns>
    public static string ValidationResultToString(ValidationResult result)
    {
        var af = new List<ValidationResult>();

        af.Add(result);

        return ValidationResultsToString(af);
    }

    /// <summary>
    /// Concatenates all errors from multiple <see cref="ValidationResult"/> objects to a single string with an overview of all errors.
    /// </summary>
    /// <param name="results">List of validation results from different validators.</param>
    /// <returns>A concatenated string of all errors in the list of validation results.</returns>
    public static string ValidationResultsToString(List<ValidationResult> results)
    {
        var failures = new List<ValidationFailure>();

        // Only r.Errors are gathered; a null list or a null result in the list throws here.
        results.ForEach(r => failures.AddRange(r.Errors));

        return JoinErrorMessages(failures);
    }

    /// <summary>
    /// Determines whether the given text matches the expected keyword, ignoring case.
    /// </summary>
    /// <param name="value">Text to check.</param>
    /// <returns><c>true</c> if the text matches; otherwise, <c>false</c>.</returns>
    public static bool IsAffirmative(string value)
    {
        // The comparison lowercases the input using the current culture and throws when value is
        // null; for example, "VALID4LAYER" matches.
        if (value.ToLower() == "valid4layer")
        {
            return true;
        }

        return false;
    }

    public static void LogResults(ValidationResult result, DialogOptions options)
    {
        LogResults(new List<ValidationResult>() { result }, options);
    }

    /// <summary>
    /// Logs all <see cref="ValidationResult.Errors"/> of the given results.
    /// </summary>
    /// <param name="results">Collection of <see cref="ValidationResult"/> objects.</param>
    public static void LogResults(List<ValidationResult> results, DialogOptions options)
    {
        // Merges every result's failures into one list so that a single overload handles the
        // logging and the dialog.
        var d = new List<ValidationFailure>();

        results.ForEach(r => d.AddRange(r.Errors));

        LogResults(d, options);
    }

    /// <summary>
    /// Shows a message dialog described by the given options.
    /// </summary>
    /// <param name="options"></param>
    public static void FlushLog(DialogOptions options)
    {
        MessageBoxService.ShowMessage(options);
    }

    /// <summary>
    /// Concatenates a list of failures to a string or returns an empty string if no errors are present in the collection.
    /// </summary>
    /// <param name="failures"></param>
    /// <returns>concatenated string of all <see cref="ValidationFailure.ErrorMessage"/> from all <see cref="ValidationFailure"/> in list</returns>
    private static string JoinErrorMessages(List<ValidationFailure> failures)
    {
        var errMsg = new StringBuilder(InitialCapacity);
        foreach (var f in failures)
        {
            // Failures that have no message are skipped, so the output can be empty even when
            // failures exist.
            if (string.IsNullOrEmpty(f.ErrorMessage))
            {
                continue;
            }

            errMsg.AppendLine(f.ErrorMessage);
        }

        return errMsg.ToString();
    }

    /// <summary>
    /// The opening line is the same fixed text for every failure, whatever its severity.
    /// </summary>
    private static void AppendFailureDetails(ValidationFailure failure, StringBuilder builder, string propertyValue)
    {
        builder.AppendLine("New or Unresolved file was encountered during validation in Calbedex Uploader.");
        builder.AppendDetailLine("Severity", $"{failure.Severity}");
        builder.AppendDetailLine("ErrorMessage", failure.ErrorMessage);
        builder.AppendDetailLine("ErrorCode", failure.ErrorCode);
        builder.AppendDetailLine("PropertyName", failure.PropertyName);
        builder.AppendDetailLine("Property Value", propertyValue);
        builder.AppendDetailLine("AttemptedValue", failure.AttemptedValue?.ToString());
        builder.AppendLine("----------------------------------------------------------------------------------");
    }

    internal static void AppendDetailLine(this StringBuilder builder, string name, string value)
    {
        // Fields with no value are left out entirely rather than written as "Name: ".
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        builder.AppendLine($"{name}: {value}");
    }
}
