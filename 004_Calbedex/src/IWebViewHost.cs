using System;
using System.Collections.Generic;

internal interface IWebViewHost
{
    void RegisterScriptBridge(string name, Func<string, object[], string> handler, Action<Action> dispatcher);
    void Reload();
    void ShowMessageBox(string title, string message, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxStyle style, Action onClose, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxRequest[] buttons);
    void ShowMessageBox(ErrorSink error);
    void ShowMessageBoxAsync(string title, string message, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxStyle style, Action onClose, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxRequest[] buttons);
    TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxResult? ShowConfirmDialog(string title, string message, string confirmText, string cancelText, string alternativeText);
    IUploadSession GetApiStatus(ErrorFactory.FormattedError error);
    void ReportError(ErrorFactory.FormattedError error);
    void SetToolbarVisible(bool visible, bool animate);
    void ClearCache();
    DialogOutcome ShowDialog(string title, string message, DialogButtons buttons, MessageIcon icon);
    IConnectionProvider GetConnection();
}
