/*
 * Shared error helpers that ask the user whether to continue or cancel, run a function with a
 * fallback value, and log unhandled exceptions of the app domain.
 */
using System;

internal static partial class ErrorHandling
{
    public static void ConfirmOrThrow(string error)
    {
        string message = FileLogger.Warn(StringTable.kjf(1874126355) + error + StringTable.kjf(1874126391), null).Message;
        // Throws only when the dialog answers Cancel, turning that choice into a
        // CancelledOperationException for the caller; the warning and the exception use the same
        // error text.
        if (MessageBoxService.QueryResult(message, StringTable.kjf(1874126269), MessageButtons.OKCancel, MessageIcon.Exclamation).GetValueOrDefault() == DialogChoice.Cancel)
        {
            throw new CancelledOperationException(StringTable.kjf(1874126355) + error + StringTable.kjf(1874126173));
        }
    }
    
    public static T RunOrDefault<T>(Func<T> action, T errorReturn)
    {
        T result;
        try
        {
            T t = action();
            result = t;
        }
        catch (Exception exception)
        {
            // Any exception is logged with its stack and swallowed, so callers can't tell a
            // failure from a real result equal to errorReturn.
            Exception exception2 = exception;
            FileLogger.Error(exception2.Message, exception2);
            T t2 = errorReturn;
            result = t2;
        }
        return result;
    }
    
    public static void RegisterCrashLogger()
    {
        FileLogger.Debug(StringTable.kjf(1874126203), null);
        AppDomain currentDomain = AppDomain.CurrentDomain;
        // The handler only logs, noting whether the runtime is terminating; it cannot keep the
        // process alive.
        currentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs args)
        {
            string message = StringTable.kjf(1874126416) + (args.IsTerminating ? StringTable.kjf(1874126442) : string.Empty);
            FileLogger.Debug(message, args.ExceptionObject as Exception);
        };
    }
}
