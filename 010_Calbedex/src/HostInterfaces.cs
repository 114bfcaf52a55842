/*
 * Contracts between the plugin and its host: a web view host that registers named callbacks and
 * shows dialogs, progress and busy states, plugin context queries, a user session with tokens and
 * project selection, a controller factory, a log sink and a CAD import service. Events are exposed
 * as paired Add and Remove methods that take handlers instead of C# event members, so a subscriber
 * has to call the matching Remove method to unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

internal interface IWebViewHost
{
    /// <summary>
    /// Each handler receives a string and an object array and returns a string; the dispatcher is
    /// an Action that is given an Action to run.
    /// </summary>
    void RegisterCallback(string name, Func<string, object[], string> handler, Action<Action> dispatcher);

    void Refresh();

    void ShowMessageBox(string title, string message, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons buttons, Action onClosed, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageActionButton[] actionButtons);

    void ShowMessageBox(MessageBoxRequest request);

    void ShowConfirmBox(string title, string message, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons buttons, Action onConfirmed, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageActionButton[] actionButtons);

    /// <summary>
    /// The result is nullable, so callers must handle null as well as the button results.
    /// </summary>
    TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxResult? AskDialogResult(string title, string message, string cancelActionButtonText, string primaryActionButtonText, string neutralActionButtonText);

    IProgressScope BeginProgress(MessageCatalog.Message message);

    void UpdateProgress(MessageCatalog.Message message);

    void SetBusyState(bool isBusy, bool showOverlay);

    void ClearCache();

    AlertResult ShowAlert(string title, string message, AlertButtons buttons, MessageIcon icon);

    ICadImportService GetCadImportService();
}

public interface IPluginContext
{
    string GetPluginName();

    Calbedex.Plugins.Core.RPC.Environment GetEnvironment();

    bool IsOnline();

    bool IsLoggedIn();

    bool HasAccess();

    bool IsFeatureEnabled(PluginFeature feature, bool defaultValue);

    string GetVersion();

    string GetHostName();
}

public interface IUserSession
{
    void AddSessionChanged(EventHandler<EventArgs> handler);

    void RemoveSessionChanged(EventHandler<EventArgs> handler);

    string GetUserName();

    IProjectService GetProjectService();

    string GetAccessToken();

    string GetRefreshToken();

    /// <summary>
    /// Returns the settings list and reports through the out parameter whether there are changes.
    /// </summary>
    List<KeyValuePair<string, IPropertyEntry>> GetProjectSettings(out bool hasChanges);

    /// <summary>
    /// This method has overloads for numeric and string project ids.
    /// </summary>
    void SetActiveProject(long projectId);

    void SetActiveProject(string projectId);
}

public interface IModelLoader
{
    IPluginController CreateController(IPluginRpcSession session);
}

internal interface ILogSink
{
    void Write(string message);
}

public interface ICadImportService
{
    void AddStatusChanged(EventHandler<ImportResult> handler);

    void RemoveStatusChanged(EventHandler<ImportResult> handler);

    void AddBusyChanged(EventHandler<bool> handler);

    void RemoveBusyChanged(EventHandler<bool> handler);

    ImportResult Import(string filePath, IntPtr ownerHandle);

    /// <summary>
    /// This overload also takes a CadProgram alongside the file path and owner window handle.
    /// </summary>
    ImportResult Import(string filePath, IntPtr ownerHandle, Calbedex.Plugins.Core.Client.Shared.Models.CadProgram program);

    void Disconnect();

    System.Net.NetworkCredential GetCredentials();
}
