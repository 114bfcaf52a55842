/*
 * Central dialog surface: registers named script handlers, each paired with a dispatcher that is
 * handed an Action to run, and shows message boxes, confirmations, choices and prompts.
 * ShowMessageBox and ShowConfirm report back through callbacks and extra buttons, while ShowChoice
 * and ShowPrompt return the answer. BeginBusy returns a disposable busy scope.
 */
using System;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal interface IDialogService
{
    void RegisterScript(string name, Func<string, object[], string> handler, Action<Action> dispatcher);

    void ClearScripts();

    void ShowMessageBox(string title, string message, MessageBoxIconType2 icon, Action onClosed, MessageBoxCommandData[] actionButtons);

    void ShowDialog(DialogOptions options);

    void ShowConfirm(string title, string message, MessageBoxIconType2 icon, Action onConfirmed, MessageBoxCommandData[] actionButtons);

    /// <summary>
    /// The result is nullable, so callers must handle the case where no choice value is returned.
    /// </summary>
    MessageBoxResult2? ShowChoice(string p0, string p1, string p2, string p3, string p4);

    IBusyScope BeginBusy(MessageCatalog.FormattedMessage message);

    void Dismiss(MessageCatalog.FormattedMessage message);

    void SetInteractive(bool p0, bool p1);

    void ResetState();

    DialogChoice ShowPrompt(string title, string message, MessageButtons buttons, MessageIcon icon);

    IRemoteConnection GetDialogHost();
}
