/*
 * Contract for dialogs: register a named script handler with a dispatcher, show message boxes
 * synchronously or asynchronously with optional custom buttons or a preset, show confirm and file
 * dialogs, and fetch a dialog result.
 */
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;
using System;

internal interface IMessageBoxService
{
    void RegisterScript(string name, Func<string, object[], string> handler, Action<Action> dispatcher);
    void ShowMessageBox(string title, string message, MessageBoxButtons buttons, Action onClose, MessageBoxButtonDefinition[] customButtons);
    void ShowMessageBox(MessageBoxPreset preset);
    void ShowMessageBoxAsync(string title, string message, MessageBoxButtons buttons, Action onClose, MessageBoxButtonDefinition[] customButtons);
    /// <summary>
    /// The result is nullable, so a null return is possible besides each outcome value.
    /// </summary>
    MessageBoxOutcome? ShowConfirmDialog(string title, string message, string confirmText);
    DialogResult2 ShowFileDialog(string title, string message, MessageButtons buttons, MessageIcon icon);
    IClientConnection GetDialogResult();
}
