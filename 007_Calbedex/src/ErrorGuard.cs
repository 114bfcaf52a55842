/*
 * Static helpers for handling failure: a warn-and-confirm step that throws when the user cancels,
 * a wrapper that returns a fallback value when a delegate throws, and a process-wide hook that
 * logs unhandled exceptions.
 */
using System;
using System.Windows.Forms;

internal static partial class ErrorGuard
{
    public static void ThrowIfCancelled(string operation)
    {
        string message = Logger.LogWarning(ResourceStringLoader.LookupString(1372524607) + operation + ResourceStringLoader.LookupString(1372524571), null).Message;
        // Only a dialog result equal to Cancel throws, and GetValueOrDefault maps a null result to
        // the enum default first.
        if (DialogServiceProxy.ShowResultDialog(message, ResourceStringLoader.LookupString(1372525457), DialogButtons.OKCancel, MessageBoxIcon.Exclamation).GetValueOrDefault() == DialogOutcome.Cancel)
        {
            throw new UserCancelledException(ResourceStringLoader.LookupString(1372524607) + operation + ResourceStringLoader.LookupString(1372525425));
        }
    }

    public static T TryOrDefault<T>(Func<T> action, T fallback)
    {
        try
        {
            return action();
        }
        catch (Exception ex)
        {
            Logger.LogError(ex.Message, ex);
            return fallback;
        }
    }

    public static void RegisterUnhandledHandler()
    {
        Logger.LogDebug(ResourceStringLoader.LookupString(1372525399), null);
        // Each call adds one more handler, so calling this twice logs every unhandled exception
        // twice. The handler only logs and does not prevent termination.
        AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
        {
            string message = ResourceStringLoader.LookupString(1372524668)
                + (e.IsTerminating ? ResourceStringLoader.LookupString(1372524614) : string.Empty);
            Logger.LogDebug(message, e.ExceptionObject as Exception);
        };
    }
}
