/*
 * Tracks client sessions for the plugin host in two structures: a dictionary keyed by session
 * token for registered sessions, and a stack for attached ones, whose top is the current session.
 * RunCommands connects a session and registers its commands, and Attach pushes it and shows it.
 * SetName is the path by which a session is taken out: it disposes a session only when that
 * session is registered, is on the stack and has a window that agrees to close. Disposal clears
 * both structures and turns later SetName calls into no-ops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Calbedex.Plugins.Core.Shared.Services;
using Shell;

public sealed class ViewRegistry : IPluginHost, IDisposable
{
    private bool _disposed;
    private bool _isRemoving;
    /// <summary>
    /// Stays zero when the parameterless constructor is used; GetHandle returns it unchanged.
    /// </summary>
    private readonly nint _handle;
    /// <summary>
    /// Holds sessions in attach order; the top is what GetCurrentSession, Reset and CloseCurrent
    /// act on.
    /// </summary>
    private readonly ViewStack<IClientSession> _stack = new ViewStack<IClientSession>();
    private readonly Dictionary<string, IClientSession> _sessions = new Dictionary<string, IClientSession>();

    public ViewRegistry()
    {
        _handle = IntPtr.Zero;
    }

    public ViewRegistry(nint handle)
    {
        _handle = handle;
    }

    public void RunCommands<CommandType>(IClientSession session, List<CommandType> commands, Uri targetUri) where CommandType : CommandModuleBase
    {
        if (session == null)
        {
            DiagnosticLogger.LogDebug("Cannot run commands without a session.", null);
            return;
        }

        string token = session.GetToken();
        // Before the duplicate check, any session already registered under this token is passed to
        // SetName. SetName disposes and unregisters it if it is on the stack and can close; if it
        // stays, the check below returns without reconnecting.
        SetName(token);

        var options = new CallbackOptions
        {
            ErrorCallback = DiagnosticLogger.GetErrorHandler(),
            IsEnabled = AppConfig.IsDevelopment,
            TargetUri = targetUri
        };

        if (_sessions.ContainsKey(token))
        {
            DiagnosticLogger.LogInfo("Session already registered: " + token, null);
            return;
        }

        // Connecting and command registration run on the dispatcher, and the token is added to the
        // dictionary only after Invoke returns. A null command list still leaves the session
        // connected and registered.
        Dispatcher2.Invoke(() =>
        {
            session.Connect(AppConfig.GetEnvironment(), AppConfig.GetBaseUrl(), options);
            if (commands == null)
            {
                return;
            }

            foreach (CommandType command in commands)
            {
                session.RegisterCommand<CommandModuleBase>(command);
            }
        }, null);
        _sessions.Add(token, session);
    }

    public void Attach(IClientSession session)
    {
        if (session == null)
        {
            return;
        }

        _stack.Push(session);
        var window = session as WebViewWindow;
        if (window == null)
        {
            return;
        }

        // On an STA thread the window is shown directly; from any other thread the same call is
        // routed through Dispatcher2.
        if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
        {
            OwnerValidator.GetInstance().ShowWindow(window, null, null);
            return;
        }

        Dispatcher2.Invoke(() => OwnerValidator.GetInstance().ShowWindow(window, null, null), null);
    }

    public void Remove(IClientSession session)
    {
        // The flag blocks a re-entrant Remove while SetName runs; it is not reset if SetName throws.
        if (_isRemoving)
        {
            DiagnosticLogger.LogWarning("A session is already being removed.", null);
            return;
        }

        _isRemoving = true;
        if (session != null)
        {
            SetName(session.GetToken());
        }
        _isRemoving = false;
    }

    public IClientSession GetSession(string token)
    {
        return _sessions.GetValueOrDefault(token);
    }

    public IClientSession GetCurrentSession()
    {
        if (_stack.Count == 0)
        {
            return null;
        }

        return _stack.Peek();
    }

    public IClientSession GetDefaultSession()
    {
        IClientSession current = GetCurrentSession();
        if (current != null)
        {
            return current;
        }

        if (_sessions.Count == 0)
        {
            return null;
        }

        // When no session is attached, the fallback is the entry LastOrDefault yields from the
        // dictionary, or null when nothing is registered.
        return _sessions.LastOrDefault().Value;
    }

    public void CloseCurrent()
    {
        Dispatcher2.Invoke(CloseCurrentWindow, null);
    }

    public void Reset()
    {
        var window = GetCurrentSession() as WebViewWindow;
        if (window != null)
        {
            OwnerValidator.GetInstance().ResetWindow(window);
        }
    }

    public void GetService<ClientServiceType>(IClientSession session, Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new()
    {
        if (session == null)
        {
            DiagnosticLogger.LogDebug("Cannot get a service without a session.", null);
            return;
        }

        string token = session.GetToken();
        IClientSession registered = GetSession(token);
        if (registered == null)
        {
            DiagnosticLogger.LogDebug("The session is not registered.", null);
            return;
        }

        registered.GetService<ClientServiceType>(action);
    }

    public void SetName(string token)
    {
        if (_disposed)
        {
            return;
        }

        IClientSession session = GetSession(token);
        if (session == null)
        {
            return;
        }

        var window = session as WebViewWindow;
        // A window that refuses to close stays both registered and on the stack.
        if (window != null && !window.CanClose())
        {
            return;
        }

        // A registered session that was never attached is not on the stack, so it is logged and
        // kept rather than disposed.
        if (!_stack.Remove(session))
        {
            DiagnosticLogger.LogDebug("The session could not be removed from the stack.", null);
            return;
        }

        session.Dispose();
        _sessions.Remove(token);
    }

    public bool IsAttached(IClientSession session)
    {
        if (session == null)
        {
            return false;
        }

        // The non-short-circuit & calls IsConnected even when the session is not on the stack;
        // both conditions must be true.
        return session.IsConnected() & _stack.Contains(session);
    }

    private void DisposeSessions()
    {
        _stack.Clear();
        // OfType skips null values, so a null stored under a token is never dereferenced here.
        foreach (IClientSession session in _sessions.Values.OfType<IClientSession>())
        {
            session.Dispose();
        }
        _sessions.Clear();
    }

    protected void DisposeManaged(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        // When disposing is false nothing is released, yet the instance is still marked disposed
        // below.
        if (disposing)
        {
            DisposeSessions();
            _stack.Clear();
            _sessions.Clear();
        }

        _disposed = true;
    }

    public void Dispose()
    {
        DisposeManaged(true);
        GC.SuppressFinalize(this);
    }

    public nint GetHandle()
    {
        return _handle;
    }

    private void CloseCurrentWindow()
    {
        var window = GetCurrentSession() as WebViewWindow;
        if (window == null)
        {
            return;
        }

        window.Dispatcher.Invoke(() =>
        {
            // ApproveClose runs before Close on the window's own dispatcher, so the close is
            // already approved when Close is called.
            window.ApproveClose();
            window.Close();
        });
    }
}
