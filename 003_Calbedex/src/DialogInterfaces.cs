/*
 * Contracts for the UI layer: a message-dialog service, a dialog-window abstraction over WPF
 * window members, wizard pages, progress reporting and a bounding-box source. Dialog windows
 * expose getter and setter methods rather than properties for most members. Closing is observed
 * through a CancelEventHandler, whose arguments let a handler cancel the close.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal interface IMessageDialogService
{
    /// <summary>
    /// Supplies the language, a formatter taking a key and an argument array, and a callback that
    /// is handed an Action to run.
    /// </summary>
    void SetTranslator(string language, Func<string, object[], string> translate, Action<Action> dispatch);
    void ShowMessage(string title, string message, MessageBoxIconKind icon, Action onClosed, MessageBoxButtonDefinition[] buttons);
    void ShowMessage(MessageRequest request);
    void ShowPrompt(string title, string message, MessageBoxIconKind icon, Action onClosed, MessageBoxButtonDefinition[] buttons);
    MessageBoxChoice? AskChoice(string title, string message, string details);
    DialogResult ShowMessageBox(string title, string message, DialogButtons buttons, MessageIcon icon);
    IAuthenticationService GetAuthenticationService();
}

/// <summary>
/// Marked as not COM-visible even though it is public, so it is left out of COM type library
/// exports.
/// </summary>
[ComVisible(false)]
public interface IDialogWindow
{
    string Title { get; set; }
    double GetHeight();
    void SetHeight(double height);
    SizeToContent GetSizeToContent();
    void SetSizeToContent(SizeToContent sizeToContent);
    double Width { get; set; }
    void SubscribeClosing(CancelEventHandler handler);
    void UnsubscribeClosing(CancelEventHandler handler);
    bool? GetDialogResult();
    bool? GetCloseResult();
    void SetDialogResult(bool? result);
    void Close();
    WindowOwner GetOwnerWindow();
}

internal interface IWizardPage
{
    /// <summary>
    /// Options is write-only, so a page receives upload options but cannot report them back through
    /// this contract.
    /// </summary>
    Box.FileSelection.UploadOptions Options { set; }
    string Title { get; }
    bool NextEnabled { get; }
    bool SkipPage { get; }
    void Load();
    void Apply();
}

internal interface IProgressReporter
{
    string GetLabel();
    EntityId? GetSelectedItem();
    void ClearSelection();
    void SetProgress(double progress);
    bool IsReady();
}

internal interface IBoundingBoxProvider
{
    BoundingBox GetBoundingBox();
}
