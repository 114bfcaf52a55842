/*
 * Gathers FluentValidation failures from one or more results. It either writes a detailed block
 * per failure to the file log, joins the plain messages into text, or passes the failures on to
 * Report with a message preset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal static partial class ValidationReporter
{
    /// <summary>
    /// This is used only as the starting capacity of the builder in GetErrorInformation, so longer
    /// text still grows past it.
    /// </summary>
    private static int max_error_len = 500;

    public static void ReportValidationErrors(List<FluentValidation.Results.ValidationResult> validations)
    {
        List<FluentValidation.Results.ValidationFailure> errors = new List<FluentValidation.Results.ValidationFailure>();
        foreach (var item in validations.Where(validation => validation.Errors.Any()))
        {
            errors.AddRange(item.Errors);
        }
        // No model or context is passed, so no prefix line appears and every Current Value line is
        // left empty.
        LogErrors(errors, null, null);
    }

    public static void LogErrors(List<FluentValidation.Results.ValidationFailure> errors, object model, object context_model)
    {
        // A null or empty list writes nothing to the log.
        if (errors == null || errors.Count == 0)
          return;

        StringBuilder error_message = new StringBuilder();

        // The prefix is built only when a model is given, by formatting the model into the
        // resolved template.
        string msg_prefix = model != null ? String.Format(StringResolver.Resolve(539578675), model) : String.Empty;

        errors.ForEach(error =>
        {
            string value = String.Empty;
            if(context_model != null) 
            {
                // If the property lookup fails, the value stays empty instead of stopping the
                // logging of the remaining failures.
                try
                {
                    value = AppUtilities.GetPropertyPath(context_model, error.PropertyName)?.ToString();
                }
                catch { }
            }
            AddError(error, msg_prefix, ref error_message, value);
        });


        // All failures go out together as one error entry.
        FileLogger.Error(error_message.ToString(), null);
    }

    public static string FormatResult(FluentValidation.Results.ValidationResult result)
    {
        return FormatResults(new List<FluentValidation.Results.ValidationResult> { result });
    }

    public static string FormatResults(List<FluentValidation.Results.ValidationResult> validations)
    {
        List<FluentValidation.Results.ValidationFailure> errors = new List<FluentValidation.Results.ValidationFailure>();

        // Results without errors add nothing, so no filter is needed here.
        validations.ForEach(validation => errors.AddRange(validation.Errors));
        return GetErrorInformation(errors);
    }

    public static bool IsAffirmative(string answer)
    {
        // The answer is lowercased with the current culture before comparison, and a null answer
        // throws.
        return answer.ToLower() == StringResolver.Resolve(539578648);
    }

    public static void Report(FluentValidation.Results.ValidationResult result, MessageBoxPreset preset)
    {
        Report(new List<FluentValidation.Results.ValidationResult> { result }, preset);
    }

    public static void Report(List<FluentValidation.Results.ValidationResult> validations, MessageBoxPreset preset)
    {
        List<FluentValidation.Results.ValidationFailure> errors = new List<FluentValidation.Results.ValidationFailure>();

        validations.ForEach(validation => errors.AddRange(validation.Errors));
        // The results are flattened into one failure list and handed to the overload that takes
        // failures.
        Report(errors, preset);
    }

    public static void Dispatch(MessageBoxPreset preset)
    {
        // This shows the preset through StoreGateway without attaching any validation data.
        StoreGateway.ShowMessage(preset);
    }

    private static string GetErrorInformation(List<FluentValidation.Results.ValidationFailure> errors)
    {
        StringBuilder informationString = new StringBuilder(max_error_len);

        foreach (var error in errors)
        {
            // Failures with no message are skipped, and each remaining message goes on its own
            // line.
            if (String.IsNullOrEmpty(error.ErrorMessage))
                continue;
            informationString.AppendLine(error.ErrorMessage);
        }
        return informationString.ToString();
    }
    /// <summary>
    /// Adds a validation failure to the error text.
    /// </summary>
    private static void AddError(FluentValidation.Results.ValidationFailure failure, string prefix, ref StringBuilder message, string failure_value)
    {

            // Each block starts with the resolved header, then the prefix if one is set, then the
            // failure fields, and closes with a dashed separator.
            message.AppendLine(StringResolver.Resolve(539578625));
            if (!String.IsNullOrEmpty(prefix))
                message.AppendLine(prefix);

            message.AppendLine($"Message: {failure.ErrorMessage}");
            message.AppendLine($"Error Code: {failure.ErrorCode}");
            message.AppendLine($"Severity: {failure.Severity}");
            message.AppendLine($"Property: {failure.PropertyName}");
            message.AppendLine($"Current Value: {failure_value}");
            message.AppendLine($"Attempted Value: {failure.AttemptedValue}");
            message.AppendLine("-----------");
        
    }
}
