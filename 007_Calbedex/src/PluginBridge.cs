/*
 * Connects this assembly to PluginHost. The constructor routes the host's error and trace logging
 * to Logger and re-raises the host's progress and status events to handlers registered on this
 * bridge. Handler lists are updated with lock-free compare-and-swap loops, and raising an event
 * reads the current delegate once. OpenModel passes the host a path, a window handle, strings
 * formatted with the program, a URL-decoding callback and the executing assembly; Close and
 * GetCredentials also work from that assembly.
 */
using System;
using System.Net;
using System.Reflection;
using System.Threading;
using App.WebView;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class PluginBridge : ICadConnection
{
    private EventHandler<CadModel> _progress;
    private EventHandler<bool> _status;

    public PluginBridge()
    {
        PluginHost.ErrorLogger = new Action<string, Exception>(LogException);
        PluginHost.TraceLogger = new Action<string>(LogTrace);
        PluginHost.AddProgressHandler(new EventHandler<CadModel>(OnProgress));
        PluginHost.AddStatusHandler(new EventHandler<bool>(OnStatusChanged));
    }

    private static void LogTrace(string msg)
    {
        Logger.LogTrace(msg, null);
    }

    /// <summary>
    /// The three UserServiceClient authentication exceptions are logged only at debug level; any
    /// other exception is logged as an error.
    /// </summary>
    private static void LogClassified(string msg, Exception exception)
    {
        if (exception is UserServiceClient.AuthFailureException
            || exception is UserServiceClient.AuthDeniedException
            || exception is UserServiceClient.AuthUnavailableException)
        {
            Logger.LogDebug(msg, exception);
            return;
        }

        Logger.LogError(msg, exception);
    }

    /// <summary>
    /// Walks the inner-exception chain first, so the innermost exception is logged first, each with
    /// its parent's message. E.g. A wrapping B wrapping C logs C with B's message, then B with A's
    /// message, then A with msg.
    /// </summary>
    private static void LogException(string msg, Exception exception)
    {
        if (exception.InnerException != null)
        {
            LogException(exception.Message, exception.InnerException);
        }

        LogClassified(msg, exception);
    }

    /// <summary>
    /// Combines onto a snapshot and publishes it only if _progress still holds that snapshot; if
    /// another thread changed it in between, the loop retries with the newer value so no handler is
    /// lost. The three other handler methods use the same loop.
    /// </summary>
    public void AddProgressHandler(EventHandler<CadModel> value)
    {
        EventHandler<CadModel> eh = _progress, previous;
        do
        {
            previous = eh;
            EventHandler<CadModel> combined = (EventHandler<CadModel>)Delegate.Combine(previous, value);
            eh = Interlocked.CompareExchange(ref _progress, combined, previous);
        } while (((object)eh) != ((object)previous));
    }

    public void RemoveProgressHandler(EventHandler<CadModel> value)
    {
        EventHandler<CadModel> eh = _progress, previous;
        do
        {
            previous = eh;
            EventHandler<CadModel> removed = (EventHandler<CadModel>)Delegate.Remove(previous, value);
            eh = Interlocked.CompareExchange(ref _progress, removed, previous);
        } while (((object)eh) != ((object)previous));
    }

    public void AddStatusHandler(EventHandler<bool> value)
    {
        EventHandler<bool> eh = _status, previous;
        do
        {
            previous = eh;
            EventHandler<bool> combined = (EventHandler<bool>)Delegate.Combine(previous, value);
            eh = Interlocked.CompareExchange(ref _status, combined, previous);
        } while (((object)eh) != ((object)previous));
    }

    public void RemoveStatusHandler(EventHandler<bool> value)
    {
        EventHandler<bool> eh = _status, previous;
        do
        {
            previous = eh;
            EventHandler<bool> removed = (EventHandler<bool>)Delegate.Remove(previous, value);
            eh = Interlocked.CompareExchange(ref _status, removed, previous);
        } while (((object)eh) != ((object)previous));
    }

    private void OnProgress(object sender, CadModel args)
    {
        // Reading the field once means a concurrent removal cannot null it between the check and
        // the call.
        var handler = _progress;
        if (handler == null)
        {
            return;
        }

        handler(sender, args);
    }

    private void OnStatusChanged(object sender, bool args)
    {
        var handler = _status;
        if (handler == null)
        {
            return;
        }

        handler(sender, args);
    }

    public CadModel OpenModel(string path, IntPtr handle)
    {
        // Takes the program from the current CAD session state.
        return OpenModel(path, handle, CadSessionState.GetCadProgram());
    }

    public CadModel OpenModel(string path, IntPtr handle, Calbedex.Plugins.Core.Client.Shared.Models.CadProgram program)
    {
        // DecodeValue goes to the host as a callback that turns an environment value into a base
        // URL.
        return PluginHost.OpenModel(
            path,
            new Func<string, string>(DecodeValue),
            handle,
            string.Format(ResourceStringLoader.LookupString(1372566257), (object)program),
            value => string.Format(ResourceStringLoader.LookupString(1372566279), (object)program, value),
            Assembly.GetExecutingAssembly());
    }

    public void Close()
    {
        PluginHost.Close(Assembly.GetExecutingAssembly());
    }

    public NetworkCredential GetCredentials()
    {
        // The credential is read as a generic entry keyed by this assembly's file location, so a
        // moved assembly reads a different entry.
        return CredentialStore.ReadCredential(Assembly.GetExecutingAssembly().Location, CredentialStore.CredentialType.Generic);
    }

    internal static string DecodeValue(string value)
    {
        // Parses the value as an environment and returns that environment's base URL.
        return new EnvironmentSettings(EnvironmentExtensions.ParseEnvironment(value)).GetBaseUrl();
    }
}
