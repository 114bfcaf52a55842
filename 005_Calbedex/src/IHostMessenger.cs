/*
 * Host UI messenger: it shows localized or plain messages and modal dialogs with options and close
 * callbacks, asks questions, opens windows, sets busy state, attaches pages, creates request
 * scopes and hands out the sign-in provider.
 */
using System;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal interface IHostMessenger
{
    /// <summary>
    /// The caller supplies both the formatter for the key and arguments and an Action&lt;Action&gt;
    /// used to run the resulting work.
    /// </summary>
    void ShowLocalized(string key, Func<string, object[], string> format, Action<Action> dispatch);
    void HideAll();
    void ShowMessage(string title, string message, MessageBoxType type, Action onClose, MessageBoxOption[] options);
    void ShowMessage(MessageRequest request);
    void ShowDialog(string title, string message, MessageBoxType type, Action onClose, MessageBoxOption[] options);
    /// <summary>
    /// The choice is nullable, so callers must handle a null result.
    /// </summary>
    MessageBoxChoice? AskQuestion(string title, string question, string yesText, string noText, string cancelText);
    IRequestScope CreateScope(LocalizedStrings.PageKey page);
    void Attach(LocalizedStrings.PageKey page);
    void SetBusy(bool busy, bool showOverlay);
    void Refresh();
    HostWindow OpenWindow(string title, string url, DialogButtons buttons, WindowOptions options);
    ICredentialProvider GetAuthSession();
}
