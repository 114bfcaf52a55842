using FluentValidation.Results;
using System.Collections.Generic;

internal static partial class ValidationMessages
{
    /// <summary>
    /// Logs the failures and shows their messages in the dialog the options describe; no failures,
    /// no dialog.
    /// </summary>
    public static void LogResults(List<ValidationFailure> failures, DialogOptions options)
    {
        if (failures.Count == 0)
        {
            return;
        }

        LogValidationFailures(failures, null, null);
        options.SetDescription(JoinErrorMessages(failures));
        FlushLog(options);
    }
}
