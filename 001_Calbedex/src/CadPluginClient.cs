/*
 * Wraps the static ClientHub for one plugin assembly. The constructor routes ClientHub's logging
 * to FileLogger and subscribes to its config and status events, which it relays to handlers
 * registered on this instance. Those handlers live in delegate fields updated by a lock-free
 * compare-and-swap loop. Requests are built through ClientHub with a callback that turns an
 * environment string into an address, and a label formatter bound to the program type.
 */
using System;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using App.Assets.Columns;
using Calbedex.Plugins.Core.Client.Shared.Models;

[ComVisible(false)]
public sealed class CadPluginClient : IClientConnection
{
    private EventHandler<ConfigChangedEventArgs> completed;
    private EventHandler<bool> statusChanged;

    #region Constructor

    public CadPluginClient()
    {
        // Points ClientHub's logging hooks at this class, so errors from ClientHub calls pass
        // through LogErrorWithInner and its walk of inner exceptions. Each new instance adds its
        // own pair of handlers to ClientHub.
        ClientHub.LogError = LogErrorWithInner;
        ClientHub.LogDebug = LogDebug;
        ClientHub.AddConfigChangedHandler(OnConfigChanged);
        ClientHub.AddStatusChangedHandler(OnStatusChanged);
    }

    #endregion

    private static void LogDebug(string message)
    {
        FileLogger.Debug(message, null);
    }

    private static void WriteError(string message, Exception ex)
    {
        // Credential, lockout and password-expiry failures are logged as warnings. Every other
        // exception is logged as an error.
        if (ex is UserSessionService.InvalidCredentialsException
            || ex is UserSessionService.AccountLockedException
            || ex is UserSessionService.PasswordExpiredException)
        {
            FileLogger.Warn(message, ex);
            return;
        }

        FileLogger.Error(message, ex);
    }

    private static void LogErrorWithInner(string message, Exception ex)
    {
        // Recursion logs the innermost exception first, each paired with its wrapper's message.
        // With A wrapping B wrapping C, the order is C with B's message, then B with A's message,
        // then A with the given message.
        if (ex.InnerException != null)
            LogErrorWithInner(ex.Message, ex.InnerException);

        WriteError(message, ex);
    }

    public void AddCompletedHandler(EventHandler<ConfigChangedEventArgs> handler)
    {
        ExchangeHandler(ref completed, handler, true);
    }

    public void RemoveCompletedHandler(EventHandler<ConfigChangedEventArgs> handler)
    {
        ExchangeHandler(ref completed, handler, false);
    }

    public void AddStatusHandler(EventHandler<bool> handler)
    {
        ExchangeHandler(ref statusChanged, handler, true);
    }

    public void RemoveStatusHandler(EventHandler<bool> handler)
    {
        ExchangeHandler(ref statusChanged, handler, false);
    }

    private static void ExchangeHandler<T>(ref EventHandler<T> field, EventHandler<T> handler, bool add)
    {
        // Delegates are immutable, so combining creates a new instance. If another thread replaced
        // the field after the snapshot was taken, CompareExchange returns that newer value and the
        // loop retries. Removing the last handler leaves null.
        EventHandler<T> snapshot;
        EventHandler<T> updated;
        do
        {
            snapshot = field;
            updated = add ? snapshot + handler : snapshot - handler;
        }
        while (Interlocked.CompareExchange(ref field, updated, snapshot) != snapshot);
    }

    private void OnConfigChanged(object sender, ConfigChangedEventArgs e)
    {
        // The null-conditional reads the field once, so a concurrent removal that sets it to null
        // cannot cause a null reference here.
        completed?.Invoke(sender, e);
    }

    private void OnStatusChanged(object sender, bool value)
    {
        statusChanged?.Invoke(sender, value);
    }

    public ConfigChangedEventArgs CreateRequest(string requestKey, IntPtr ownerHandle)
    {
        // Takes the program type from the current PluginSession.
        return CreateRequestWithProgram(requestKey, ownerHandle, PluginSession.GetProgramType());
    }

    public ConfigChangedEventArgs CreateRequestWithProgram(string requestKey, IntPtr ownerHandle, CadProgram program)
    {
        // The context object binds the program, so FormatLabel can be passed as a single-argument
        // callback.
        var context = new ProgramContext { Program = program };
        return ClientHub.CreateRequest(
            requestKey,
            ResolveValue,
            ownerHandle,
            string.Format(StringResolver.Resolve(539617059), context.Program),
            context.FormatLabel,
            Assembly.GetExecutingAssembly());
    }

    public void Disconnect()
    {
        ClientHub.Disconnect(Assembly.GetExecutingAssembly());
    }

    public NetworkCredential GetNetworkCredential()
    {
        return CredentialStore.GetNetworkCredential(Assembly.GetExecutingAssembly().Location, CredentialStore.CredentialKind.Generic);
    }

    internal static string ResolveValue(string value)
    {
        // Parses the environment from the given string and returns the address of an ApiSession
        // built for it.
        return new ApiSession(EnvironmentParser.ParseEnvironment(value)).GetAddress();
    }

    private sealed class ProgramContext
    {
        public CadProgram Program;

        internal string FormatLabel(string value)
        {
            return string.Format(StringResolver.Resolve(539617073), Program, value);
        }
    }
}
