/*
 * Connects the plugin to the static LoginWindow. It routes the window's error and status callbacks
 * into FileLogger and re-raises its login-completed and busy events as this instance's
 * ErrorReported and BusyChanged. Connect opens the login dialog, Disconnect resets the window and
 * raises the shared SessionExpired, and credentials are read from the native store under the
 * executing assembly's location.
 */
using System;
using System.Reflection;
using EntryDialogs;

public sealed class ShellBootstrap : IRemoteConnection
{
    public event EventHandler<TextEventArgs> ErrorReported;

    public event EventHandler<bool> BusyChanged;

    /// <summary>
    /// Raised when the stored login is dropped, which ends the session that stands on it. Static, as
    /// the login window's events are: the session subscribes on one connection and the dialog
    /// service puts a new one in its place, whose Disconnect reaches it all the same.
    /// </summary>
    private static event EventHandler<bool> SessionExpired;

    public void AddSessionExpired(EventHandler<bool> handler) => SessionExpired += handler;

    public void RemoveSessionExpired(EventHandler<bool> handler) => SessionExpired -= handler;

    public ShellBootstrap()
    {
        // These two callbacks are assigned rather than added, so the instance constructed last
        // sets the handler that LoginWindow uses.
        LoginWindow.ErrorReported = ((string msg, Exception e) => LogExceptionChain(msg, e));
        LoginWindow.StatusReported = delegate (string msg)
        {
            FileLogger.Trace(msg, null);
        };
        LoginWindow.AddLoginCompleted(delegate (object sender, TextEventArgs e)
        {
            this.ErrorReported?.Invoke(sender, e);
        });
        LoginWindow.AddBusyChanged(delegate (object sender, bool e)
        {
            this.BusyChanged?.Invoke(sender, e);
        });
    }

    private static void LogException(string msg, Exception e)
    {
        // Wrong credentials, a deactivated user and too many attempts are logged at Info level,
        // and any other exception at Error level.
        if (e is AuthService.CredentialsWrongException || e is AuthService.UserDeactivatedException || e is AuthService.AttemptsExceededException)
        {
            FileLogger.Info(msg, e);
        }
        else
        {
            FileLogger.Error(msg, e);
        }
    }

    /// <summary>
    /// Recurses before logging, so the innermost exception is written first, and each inner one
    /// takes its wrapper's message as context. Example: A wrapping B logs (A.Message, B) and then
    /// (msg, A).
    /// </summary>
    private static void LogExceptionChain(string msg, Exception e)
    {
        if (e.InnerException != null)
        {
            LogExceptionChain(e.Message, e.InnerException);
        }

        LogException(msg, e);
    }

    public TextEventArgs Connect(string fileName, nint handle)
    {
        return Connect(fileName, handle, CadSession.GetProgramType());
    }

    public TextEventArgs Connect(string fileName, nint handle, BimSoftware bimSoftware)
    {
        // Passes ToDisplayText as the formatter, along with a "<software>file '" prefix and a
        // quoting lambda, both built from the BimSoftware value.
        return LoginWindow.ShowLoginDialog(fileName, ToDisplayText, handle, $"{bimSoftware}file '", (string text) => $"{bimSoftware}'{text}", Assembly.GetExecutingAssembly());
    }

    public void Disconnect()
    {
        // Initializes the login window again before SessionExpired is raised with true.
        LoginWindow.Initialize(Assembly.GetExecutingAssembly());
        SessionExpired?.Invoke(this, true);
    }

    public System.Net.NetworkCredential GetCredentials()
    {
        return NativeCredentials.ReadCredential(Assembly.GetExecutingAssembly().Location, NativeCredentials.CredentialKind.Generic);
    }

    public UploadItem GetCurrentProject() => StoreProvider.GetCurrentProject();

    internal static string ToDisplayText(string text)
    {
        return new BuildConfiguration(ModeParser.ParseMode(text)).GetDisplayName();
    }
}
