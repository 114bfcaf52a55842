using System;

/// <summary>
/// Helpers to run actions safely.
/// </summary>
internal sealed partial class SafeExecution
{
    /// <summary>
    /// Asks the user to confirm the operation and throws if it was cancelled.
    /// </summary>
    /// <param name="operation">Name of the operation.</param>
    public static void RequireConfirmation(string operation)
    {
        // Only an explicit Cancel throws; a null result counts as continue.
        if (MessageBoxService.PromptResult(Logger.LogWarning("The operation " + operation + " needs your confirmation. Do you want to continue?", null).Message,
                "Confirmation", DialogButtons.OKCancel, FilterSet.Exclamation).GetValueOrDefault() == ExportResult.Cancel)
        {
            throw new CancelledException("The operation " + operation + " was cancelled.");
        }
    }

    /// <summary>
    /// Tries to run the action, and if an exception happened,
    /// it'll catch it, log the error, then return the defaultValue.
    /// </summary>
    /// <param name="action">Action to run.</param>
    /// <param name="defaultValue">If exception happened when calling action, then return this defaultValue.</param>
    /// <returns></returns>
    public static T InvokeOrDefault<T>(Func<T> action, T defaultValue)
    {
        try
        {
            // Any exception, not only expected ones, is logged and turned into defaultValue.
            return action();
        }
        catch (Exception ex)
        {
            Logger.LogException(ex.Message, ex);
        }

        return defaultValue;
    }
}
