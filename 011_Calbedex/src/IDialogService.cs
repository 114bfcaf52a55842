using System;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;
using cfp = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxIconType2;
using cfo = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxCommandData;
using cfq = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxResult2;
using atx = DialogOptions;
using bgm = DialogChoice;
using bak = MessageIcon;
using bgh = IRemoteConnection;

/// <summary>
/// Dialogs, scripts and busy state for the embedded client.
/// </summary>
internal interface IDialogService
{
    void RegisterScript(string p0, Func<string, object[], string> p1, Action<Action> p2);

    void ClearScripts();

    void ShowMessageBox(string p0, string p1, cfp p2, Action p3, cfo[] p4);

    void ShowDialog(atx p0);

    void ShowConfirm(string p0, string p1, cfp p2, Action p3, cfo[] p4);

    /// <summary>
    /// Nullable result: null means no choice was returned.
    /// </summary>
    cfq? ShowChoice(string p0, string p1, string p2, string p3, string p4);

    /// <summary>
    /// Returns a scope; dispose it to end the busy state.
    /// </summary>
    IBusyScope BeginBusy(MessageCatalog.FormattedMessage p0);

    void Dismiss(MessageCatalog.FormattedMessage p0);

    void SetInteractive(bool p0, bool p1);

    void ResetState();

    bgm ShowPrompt(string p0, string p1, MessageButtons p2, bak p3);

    bgh GetDialogHost();
}
