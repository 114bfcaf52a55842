using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IDialogBridge
{
    void RegisterHostCallback(string name, global::System.Func<string, object[], string> callback, Action<Action> dispatcher);
    void ResetHostState();
    void ShowMessageBox(string title, string message, global::TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxIconType2 icon, global::System.Action onClose, global::TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxCommandData[] commands);
    void ShowMessageBox(global::DialogOptions options);
    void ShowMessageBoxDeferred(string title, string message, global::TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxIconType2 icon, global::System.Action onClose, global::TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxCommandData[] commands);
    global::TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxResult2? PromptChoice(string title, string message, string firstOption, string secondOption, string thirdOption);
    IDocumentSession GetSetting(MessageCatalog.FormattedMessage message);
    void SetSetting(MessageCatalog.FormattedMessage message);
    void SetBusyState(bool busy, bool blocking);
    void RefreshView();
    DialogChoice OpenWindow(string title, string message, MessageButtons buttons, MessageIcon icon);
    IRemoteConnection GetConnection();
}
