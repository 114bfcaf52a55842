/*
 * Turns FluentValidation failures into log entries or plain text. ReportFailures groups failures
 * by severity and builds one message per group. That message holds a header line and, for each
 * failure, a labelled block that includes the failing property's current value read from the
 * target by its path. It then sends the message to the logger method matching that severity.
 * FormatResult and FormatResults flatten each result's Errors into newline-joined messages, and
 * the Report overloads flatten results the same way before passing the failures on. Release shows
 * a message box through DialogServiceProxy.
 */
using FluentValidation;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal static partial class ValidationLogger
{
    /// <summary>
    /// This is only the starting capacity of the StringBuilder in JoinMessages, which grows past it
    /// as needed.
    /// </summary>
    private static readonly int DefaultCapacity = 500;

    public static void ReportFailures(List<ValidationFailure> failures, object source, object target)
    {
        // A null or empty list logs nothing at all.
        if (failures == null || failures.Count == 0) return;

        // With no source the header is empty, but it is still appended, so the message then starts
        // with a blank line.
        string header = source != null ? $"校验执行：{source}" : string.Empty;

        // Groups come out in the order their severity first appears. For example, [Warning, Error,
        // Warning] gives a Warning message holding two failures, then an Error message holding
        // one.
        using (var groups = failures.GroupBy(n => n.Severity).GetEnumerator())
        {
            while (groups.MoveNext())
            {
                var group_price = groups.Current;
                string msg = BuildGroupMessage(group_price, header, target);
                WriteLog(group_price.Key, msg);
            }
        }
    }

    private static string BuildGroupMessage(IEnumerable<ValidationFailure> failures, string header, object target)
    {
        var current = default(ValidationFailure);
        var builder = new StringBuilder().AppendLine(header);
        foreach (var failure in failures)
        {
            current = failure;
            // The target is looked up again for each failure, using that failure's own property
            // path.
            string targetValue = GetTargetValue(target, current.PropertyName);
            AppendFailure(current, builder, targetValue);
        }
        return builder.ToString();
    }

    private static string GetTargetValue(object target, string propertyPath)
    {
        string result = default;
        // An empty string makes AppendLabeledLine leave out the target line for this failure.
        if (target == null) return string.Empty;
        try
        {
            // Both a null value and any exception thrown by the path lookup end up as an empty
            // string.
            string value = AppUtilities.GetValueByPath(target, propertyPath)?.ToString() ?? string.Empty;
            result = value;
        }
        catch
        {
            result = string.Empty;
        }
        return result;
    }

    private static void WriteLog(Severity severity, string message)
    {
        switch (severity)
        {
            case Severity.Error:
                Logger.LogError(message, null);
                break;
            case Severity.Warning:
                Logger.LogWarning(message, null);
                break;
            case Severity.Info:
                Logger.LogInfo(message, null);
                break;
            // Any severity other than these three is logged at debug level.
            default:
                Logger.LogDebug(message, null);
                break;
        }
    }

    public static string FormatResult(ValidationResult result)
    {
        var results = new List<ValidationResult>();
        results.Add(result);
        return FormatResults(results);
    }

    public static string FormatResults(List<ValidationResult> results)
    {
        var failures = new List<ValidationFailure>();
        // Errors are gathered in list order, keeping each result's own order.
        results.ForEach(n => failures.AddRange(n.Errors));
        return JoinMessages(failures);
    }

    public static bool IsTrueValue(string value)
    {
        // The value must not be null. Only the text "true" in any letter case passes, so "True" is
        // true and " true" is false.
        if (value.ToLower() == "true") return true;
        return false;
    }

    public static void Report(ValidationResult result, MessageBoxOptions options)
        => Report(new List<ValidationResult>() { result }, options);

    public static void Report(List<ValidationResult> results, MessageBoxOptions options)
    {
        var failures = new List<ValidationFailure>();
        results.ForEach(n => failures.AddRange(n.Errors));
        Report(failures, options);
    }

    public static void Release(MessageBoxOptions options) => DialogServiceProxy.ShowMessage(options);

    private static string JoinMessages(List<ValidationFailure> failures)
    {
        var builder = new StringBuilder(DefaultCapacity);

        foreach (var failure in failures)
        {
            // Empty messages are skipped, so the output has no blank lines, and each message ends
            // with a newline.
            if (string.IsNullOrEmpty(failure.ErrorMessage)) continue;
            builder.AppendLine(failure.ErrorMessage);
        }
        return builder.ToString();
    }

    private static void AppendFailure(ValidationFailure failure, StringBuilder builder, string targetValue)
    {
        builder.AppendLine("伙计 FM接口参数逻辑验证没有通过：");

        AppendLabeledLine(builder, "异常", $"{failure.Severity}");
        AppendLabeledLine(builder, "描述", failure.ErrorMessage);
        AppendLabeledLine(builder, "代码", failure.ErrorCode);
        AppendLabeledLine(builder, "校验内容", failure.PropertyName);
        AppendLabeledLine(builder, "目标", targetValue);
        // A null AttemptedValue formats as an empty string, so its line is left out.
        AppendLabeledLine(builder, "上次值", $"{failure.AttemptedValue}");

        // The leading "\n" puts an empty line before the separator that closes each failure block.
        builder.AppendLine("\n>>>>>>>>>>>>>>><<<<<<<<<<<<<<<");
    }

    /// <summary>
    /// Used as an extension method on StringBuilder; the whole labelled line is dropped when the
    /// value is null or empty.
    /// </summary>
    internal static void AppendLabeledLine(this StringBuilder builder, string label, string value)
    {
        if (!string.IsNullOrEmpty(value)) builder.AppendLine($"{label} = {value}");
    }
}
