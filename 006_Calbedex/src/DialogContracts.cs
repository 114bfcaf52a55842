/*
 * Declares the dialog and message-box contracts: icon and button enums, a window abstraction, a
 * message service, and the arguments for an export-completed event. IMessageService hands out
 * IWorkSession objects from OpenSession, and because IWorkSession is IDisposable a caller can
 * scope a session with using. ShowPrompt takes an Action<Action> invoker, so the caller supplies
 * how a passed action is run.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;

using TalbeZa.Core.SharedCommands.MessageBoxCommands;

/// <summary>
/// Values match WPF's MessageBoxImage, so a cast keeps the meaning. Aliases share a value, so
/// Error, Hand and Stop all read back as 16 and cannot be told apart.
/// </summary>
public enum MessageIcon : int
{
    None = 0,
    Error = 16,
    Hand = 16,
    Stop = 16,
    Question = 32,
    Exclamation = 48,
    Warning = 48,
    Asterisk = 64,
    Information = 64,
}

/// <summary>
/// Values match WPF's MessageBoxButton, and 2 has no member here.
/// </summary>
public enum MessageButtons : int
{
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4,
}

[ComVisible(false)]
public interface IDialogWindow
{
    string Title { get; set; }
    double GetHeight();
    void SetHeight(double height);
    SizeToContent GetSizeToContent();
    void SetSizeToContent(SizeToContent sizeToContent);
    double Width { get; set; }
    void AddClosingHandler(CancelEventHandler handler);
    void RemoveClosingHandler(CancelEventHandler handler);
    bool? GetDialogResult();
    bool? GetExitResult();
    void SetDialogResult(bool? result);
    void CloseDialog();
    DialogContent GetDialogContent();
}

internal interface IMessageService
{
    void ShowPrompt(string message, Func<string, object[], string> formatter, Action<Action> invoker);
    void ResetDialogs();
    void ShowMessageBox(string title, string message, MessageBoxStyle style, Action onClosed, MessageBoxAction[] actions);
    void ShowMessageBoxFor(MessageRequest request);
    void QueueMessageBox(string title, string message, MessageBoxStyle style, Action onClosed, MessageBoxAction[] actions);
    MessageBoxAnswer? ShowChoiceDialog(string title, string message, string firstOption, string secondOption, string thirdOption);
    IWorkSession OpenSession(DialogOption option);
    void CloseSession(DialogOption option);
    void SetBusyState(bool busy, bool blocking);
    void RefreshView();
    DialogResultHandle ShowDialog(string title, string message, MessageButtons buttons, MessageIcon icon);
    HostContext GetHost();
}

public interface IWorkSession : IDisposable
{
    void CloseSession(DialogOption option);
    void SetCaption(string caption);
    void Refresh();
    void SetBusyState(bool busy);
}

public sealed class ExportCompletedEventArgs : EventArgs
{
    public bool Succeeded;
    public bool Cancelled;
    public ExportOutcome Outcome;
    public string Message;
}
