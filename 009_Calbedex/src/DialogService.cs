using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using MessageBoxCommands = TalbeZa.Core.SharedCommands.MessageBoxCommands;

// Shows message boxes, prompts and the notification panel for the plugin.
public sealed class DialogService : IDialogBridge
{
    private bool _busy;
    private nint _hwnd;
    private readonly IActionQueue _dispatcher;
    private IRemoteConnection _jsService;
    private WeakReference<EntryDialogs.NotificationWindow> _themedForm;

    private static readonly int _messageWidth = 400;
    private static readonly int _messageMinHeight = 200;
    private static readonly string _messageTitle = StringTable.kjf(1874128295);
    private static readonly string _no_debug_warning = StringTable.kjf(1874105597);

    public DialogService()
    {
        _dispatcher = new UiThreadHost();
        _hwnd = IntPtr.Zero;
    }

    public void RegisterHostCallback(string e, Func<string, object[], string> o, Action<Action> @as)
    {
        MessageBoxService2.Initialize(e, _ => HostWindow.CreateWindow(), o, @as, true);
        _jsService = new ShellBootstrap();
    }

    public void ResetHostState()
    {
        _dispatcher?.Flush();
    }

    public void SetOwnerHandle(nint e)
    {
        _hwnd = e;
    }

    public void ShowMessageBox(string title, string message, MessageBoxCommands.MessageBoxIconType2 img, Action cb, params MessageBoxCommands.MessageBoxCommandData[] buttons)
    {
        MessageBoxService2.ShowMessageBox(title, message, img, cb, buttons);
    }

    public void ShowMessageBox(DialogOptions mb)
    {
        var buttonsArr = new MessageBoxCommands.MessageBoxCommandData[]
        {
            new MessageBoxCommands.MessageBoxCommandData
            {
                Text = MessageCatalog.MessageTemplate015.Render(),
                ButtonType = default(MessageBoxCommands.MessageBoxButtonType)
            }
        };
        MessageBoxService2.ShowMessageBox(
            mb.GetTitle() ?? _messageTitle,
            mb.GetText() ?? _no_debug_warning,
            mb.GetDescription(),
            mb.GetButtonSet(),
            mb.GetHeight() ?? _messageWidth,
            mb.GetWidth() ?? _messageMinHeight,
            mb.GetOnClosed(),
            mb.GetCommands() ?? buttonsArr);
    }

    public void ShowMessageBoxDeferred(string title, string message, MessageBoxCommands.MessageBoxIconType2 img, Action cb, params MessageBoxCommands.MessageBoxCommandData[] buttons)
    {
        if (_busy)
        {
            FileLogger.Warn(StringTable.kjf(1874086336), null);
            return;
        }

        // The flag is reset only if ShowMessageBox returns normally; an exception leaves _busy set
        // and every later guarded call is skipped.
        _busy = true;
        ShowMessageBox(title, message, img, cb, buttons);
        _busy = false;
    }

    public MessageBoxCommands.MessageBoxResult2? PromptChoice(string title, string message,
        string okText,
        string cancelText,
        string customText)
    {
        return MessageBoxService2.ShowDialogAndGetResult(title, message, okText, cancelText, customText);
    }

    public DialogChoice OpenWindow(string title, string content, MessageButtons buttons, MessageIcon icon)
    {
        return ToDialogChoice(MessageBoxHelper.Show(title, content, ToMessageBoxButton(buttons), ToMessageBoxImage(icon)));
    }

    private static MessageBoxButton ToMessageBoxButton(MessageButtons buttons)
    {
        switch (buttons)
        {
            case MessageButtons.OK:
                return MessageBoxButton.OK;
            case MessageButtons.OKCancel:
                return MessageBoxButton.OKCancel;
            case MessageButtons.YesNoCancel:
                return MessageBoxButton.YesNoCancel;
            case MessageButtons.YesNo:
                return MessageBoxButton.YesNo;
            default:
                throw new ArgumentOutOfRangeException(StringTable.kjf(1874086335), buttons,
                    $"{StringTable.kjf(1874086324)}{buttons}{StringTable.kjf(1874086239)}");
        }
    }

    private static MessageBoxImage ToMessageBoxImage(MessageIcon icon)
    {
        switch (icon)
        {
            case MessageIcon.None:
                return MessageBoxImage.None;
            case MessageIcon.Error:
                return MessageBoxImage.Error;
            case MessageIcon.Question:
                return MessageBoxImage.Question;
            case MessageIcon.Exclamation:
                return MessageBoxImage.Exclamation;
            case MessageIcon.Asterisk:
                return MessageBoxImage.Asterisk;
            default:
                throw new ArgumentOutOfRangeException(StringTable.kjf(1874086247), icon,
                    $"{StringTable.kjf(1874086172)}{icon}{StringTable.kjf(1874086146)}");
        }
    }

    private static DialogChoice ToDialogChoice(MessageBoxResult result)
    {
        switch (result)
        {
            case MessageBoxResult.None:
                return DialogChoice.None;
            case MessageBoxResult.OK:
                return DialogChoice.OK;
            case MessageBoxResult.Cancel:
                return DialogChoice.Cancel;
            case MessageBoxResult.Yes:
                return DialogChoice.Yes;
            case MessageBoxResult.No:
                return DialogChoice.No;
            default:
                throw new ArgumentOutOfRangeException(StringTable.kjf(1874086092), result, null);
        }
    }

    public IRemoteConnection GetConnection()
    {
        return _jsService ??= new ShellBootstrap();
    }

    public IDocumentSession GetSetting(MessageCatalog.FormattedMessage e)
    {
        // Reuse the panel if one is already alive.
        if (_themedForm != null)
        {
            // The panel is held weakly, so once the window is collected TryGetTarget fails and the
            // stale reference stays until the next successful creation replaces it.
            if (_themedForm.TryGetTarget(out var existing))
            {
                if (existing != null && existing.IsAvailable())
                {
                    existing.Open(e);
                    return existing;
                }
                // The weak target is alive but no longer available, so the cache is dropped and a
                // new panel is created below.
                _themedForm = null;
            }
        }

        EntryDialogs.NotificationWindow themeForm = null;
        var used = new ManualResetEventSlim();
        _dispatcher.EnqueueOnce(StringTable.kjf(1874086081), () =>
        {
            try
            {
                themeForm = new EntryDialogs.NotificationWindow();

                themeForm.Open(e);
                themeForm.Show();
            }
            catch { }
            finally
            {
                used.Set();
            }
        });
        // Waits at most 2 seconds for the UI thread; if the queued action has not run by then,
        // themeForm is still null, nothing is cached and null is returned even though the panel
        // may still appear later.
        used.Wait(TimeSpan.FromSeconds(2));

        if (themeForm != null)
        {
            // Only a panel that was actually constructed is cached; later SetSetting, RefreshView
            // and SetBusyState calls act on it and do nothing when it is gone.
            _themedForm = new WeakReference<EntryDialogs.NotificationWindow>(themeForm);
        }
        return themeForm;
    }

    public void SetSetting(MessageCatalog.FormattedMessage e)
    {
        if (_themedForm != null && _themedForm.TryGetTarget(out var f))
        {
            f.Open(e);
        }
    }

    public void RefreshView()
    {
        if (_themedForm != null && _themedForm.TryGetTarget(out var f))
        {
            // Clearing the cache after Save means the next GetSetting call builds a fresh panel
            // instead of reopening this one.
            f.Save();
            _themedForm = null;
        }
    }

    public void SetBusyState(bool e, bool o = false)
    {
        if (_themedForm != null && _themedForm.TryGetTarget(out var f))
        {
            f.SetBusy(e, o);
        }
    }
}
