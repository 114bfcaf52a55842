using System;
using TalbeZa.Core.SharedCommands;

namespace Calbedex.Tests.Folder009
{
    /// <summary>The dialog service's host side: hands out the connection and gives one answer to every prompt (the web warning, MessageBoxService2, answers Yes or No).</summary>
    internal sealed class Dialogs(IRemoteConnection connection, MessageBoxCommands.MessageBoxResult2? answer = null) : IDialogBridge
    {
        public void RegisterHostCallback(string name, Func<string, object[], string> callback, Action<Action> dispatcher) { }
        public void ResetHostState() { }
        public void ShowMessageBox(string title, string message, MessageBoxCommands.MessageBoxIconType2 icon, Action onClose, MessageBoxCommands.MessageBoxCommandData[] commands) { }
        public void ShowMessageBox(DialogOptions options) { }
        public void ShowMessageBoxDeferred(string title, string message, MessageBoxCommands.MessageBoxIconType2 icon, Action onClose, MessageBoxCommands.MessageBoxCommandData[] commands) { }
        public MessageBoxCommands.MessageBoxResult2? PromptChoice(string title, string message, string firstOption, string secondOption, string thirdOption) => answer;
        public IDocumentSession GetSetting(MessageCatalog.FormattedMessage message) => null;
        public void SetSetting(MessageCatalog.FormattedMessage message) { }
        public void SetBusyState(bool busy, bool blocking) { }
        public void RefreshView() { }
        public DialogChoice OpenWindow(string title, string message, MessageButtons buttons, MessageIcon icon) => DialogChoice.No;
        public IRemoteConnection GetConnection() => connection;
    }
}
