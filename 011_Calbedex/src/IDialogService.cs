using System;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

/// <summary>
/// Dialogs, scripts and busy state for the embedded client.
/// </summary>
internal interface IDialogService
{
    void RegisterScript(string p0, Func<string, object[], string> p1, Action<Action> p2);

    void ClearScripts();

    void ShowMessageBox(string p0, string p1, MessageBoxIconType2 p2, Action p3, MessageBoxCommandData[] p4);

    void ShowDialog(DialogOptions p0);

    void ShowConfirm(string p0, string p1, MessageBoxIconType2 p2, Action p3, MessageBoxCommandData[] p4);

    /// <summary>
    /// Nullable result: null means no choice was returned.
    /// </summary>
    MessageBoxResult2? ShowChoice(string p0, string p1, string p2, string p3, string p4);

    /// <summary>
    /// Returns a scope; dispose it to end the busy state.
    /// </summary>
    IBusyScope BeginBusy(MessageCatalog.FormattedMessage p0);

    void Dismiss(MessageCatalog.FormattedMessage p0);

    void SetInteractive(bool p0, bool p1);

    void ResetState();

    DialogChoice ShowPrompt(string p0, string p1, MessageButtons p2, MessageIcon p3);

    IRemoteConnection GetDialogHost();
}
