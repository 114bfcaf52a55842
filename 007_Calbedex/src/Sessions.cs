/*
 * Declares the session layer between the host and embedded client views. A manager attaches,
 * creates, starts and stops sessions, sends commands and runs typed client services. Sessions
 * connect, navigate, refresh and expose a window handle. A host connector, a CAD connection that
 * opens models and raises progress and status events, and a dialog window abstraction complete the
 * set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;

public interface IClientSessionManager : IDisposable
{
    void Attach(IClientSession session);

    void Start();

    void SendCommands<CommandType>(IClientSession session, List<CommandType> commands, Uri address) where CommandType : CommandModule;

    void Detach(IClientSession session);

    IClientSession CreateSession(string name);

    IClientSession CreateSession();

    IClientSession GetSession();

    void Stop();

    /// <summary>
    /// The constraint requires a BaseClientService type with a parameterless constructor, so the
    /// type must be constructible with no arguments.
    /// </summary>
    void UseClient<ClientServiceType>(IClientSession session, Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();

    bool IsAttached(IClientSession session);

    void SetBaseAddress(string address);

    IntPtr GetWindowHandle();
}

public interface IClientSession : IDisposable
{
    void AddClosedHandler(EventHandler handler);

    void RemoveClosedHandler(EventHandler handler);

    string GetSessionId();

    void Connect(SourceKind source, string address, ConnectionOptions options);

    void UseClient<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();

    void Disconnect();

    void SendCommand<ServiceCommandsType>(ServiceCommandsType command) where ServiceCommandsType : CommandModule;

    void Navigate(Uri address);

    void Refresh();

    bool IsConnected();

    IntPtr GetHandle();

    void SetHandle(IntPtr handle);
}

public interface IHostConnector
{
    IDocumentView Connect(IClientSessionManager manager);
}

public interface ICadConnection
{
    /// <summary>
    /// Progress and status events are added and removed through method pairs, so a caller should
    /// remove the same handler instance it added.
    /// </summary>
    void AddProgressHandler(EventHandler<CadModel> handler);

    void RemoveProgressHandler(EventHandler<CadModel> handler);

    void AddStatusHandler(EventHandler<bool> handler);

    void RemoveStatusHandler(EventHandler<bool> handler);

    CadModel OpenModel(string path, IntPtr handle);

    /// <summary>
    /// This overload also takes the CadProgram, which the other OpenModel overload does not.
    /// </summary>
    CadModel OpenModel(string path, IntPtr handle, CadProgram program);

    void Close();

    NetworkCredential GetCredentials();
}

/// <summary>
/// ComVisible(false) hides this interface from COM clients even when the assembly is COM visible.
/// </summary>
[ComVisible(false)]
public interface IDialogWindow
{
    /// <summary>
    /// Title and Width are properties, while height and size-to-content use get and set methods, so
    /// an implementer must provide both styles.
    /// </summary>
    string Title { get; set; }

    double GetHeight();

    void SetHeight(double height);

    SizeToContent GetSizeToContent();

    void SetSizeToContent(SizeToContent sizeToContent);

    double Width { get; set; }

    void AddClosingHandler(CancelEventHandler handler);

    void RemoveClosingHandler(CancelEventHandler handler);

    /// <summary>
    /// The dialog result and the confirmation flag are nullable bools, so they can be null as well
    /// as true or false.
    /// </summary>
    bool? GetDialogResult();

    bool? GetIsConfirmed();

    void SetDialogResult(bool? result);

    void Close3();

    PluginHost GetViewModel();
}
