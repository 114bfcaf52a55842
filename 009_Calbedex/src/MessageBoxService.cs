using System;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

/// <summary>
/// Shows message boxes and dialogs through the host bridge.
/// </summary>
internal sealed class MessageBoxService
{
    private static IDialogBridge bridge = new HostBridge();
    private static bool attached = false;

    /// <summary>
    /// Attaches to the view host once and applies its language.
    /// </summary>
    public static void Attach(IViewHost host)
    {
        // Attaching happens only once until Reset clears the flag, which runs on the host's loaded
        // event.
        if (attached)
        {
            return;
        }

        attached = true;
        ApplyLanguage(host.GetPanel().BuildApiUrl());
        // The closed event is routed to OnLanguageChanged, which re-registers the language from
        // the event's label.
        host.AddClosed(OnLanguageChanged);
        host.AddLoaded(OnReset);
    }

    /// <summary>
    /// Applies the language named by the event.
    /// </summary>
    private static void OnLanguageChanged(object? sender, ItemEventArgs args)
    {
        ApplyLanguage(args.GetLabel());
    }

    /// <summary>
    /// Resets the host state.
    /// </summary>
    private static void OnReset(object? sender, EventArgs args)
    {
        Reset();
    }

    /// <summary>
    /// Resets the host state and allows attaching again.
    /// </summary>
    private static void Reset()
    {
        bridge.ResetHostState();
        attached = false;
    }

    /// <summary>
    /// Replaces the bridge used to show dialogs.
    /// </summary>
    public static void SetService(IDialogBridge o)
    {
        // The bridge is replaced only when the check passes. Otherwise the previous bridge stays
        // in use.
        if (ValidationHelpers.WarnIfNotNull(o, "this script loader was not initialized"))
        {
            bridge = o;
        }
    }

    /// <summary>
    /// Shows a message box with button callbacks.
    /// </summary>
    public static void ShowMessage(string title, string message, MessageBoxIconType2 icon, Action buttonCallback, MessageBoxCommandData[] buttons)
    {
        // Each bridge call runs inside a DisposableGuard scope, which is disposed even if the
        // bridge throws.
        using (new DisposableGuard())
        {
            bridge.ShowMessageBox(title, message, icon, buttonCallback, buttons);
        }
    }
    
    /// <summary>
    /// Shows a message box.
    /// </summary>
    public static void ShowMessage(DialogOptions o)
    {
        using (new DisposableGuard())
        {
            bridge.ShowMessageBox(o);
        }
    }

    /// <summary>
    /// Shows the default message box with a single button that does nothing.
    /// </summary>
    public static void ShowDefaultMessage()
    {
        MessageBoxCommandData button = new MessageBoxCommandData
        {
            ButtonType = MessageBoxButtonType.Ok,
            Text = MessageCatalog.MessageTemplate015.Render(),
            Callback = () => { }
        };
        using (new DisposableGuard())
        {
            // Both the box callback and the button callback are empty, so the button only
            // dismisses the box.
            bridge.ShowMessageBox(string.Empty, MessageCatalog.MessageTemplate005.Render(), MessageBoxIconType2.Information, () => { }, [ button ]);
        }
    }

    /// <summary>
    /// Shows a dialog.
    /// </summary>
    public static void ShowDialog(string title, string message, MessageBoxIconType2 icon, Action buttonCallback, MessageBoxCommandData[] buttons)
    {
        using (new DisposableGuard())
        {
            bridge.ShowMessageBoxDeferred(title, message, icon, buttonCallback, buttons);
        }
    }
    
    /// <summary>
    /// Opens a prompt and returns the user's answer.
    /// </summary>
    public static MessageBoxResult2? QueryChoice(string title, string message, string type, string placeholder, string defaultText)
    {
        using (new DisposableGuard())
        {
            // A null answer from the bridge is returned as null.
            return bridge.PromptChoice(title, message, type, placeholder, defaultText) ?? (MessageBoxResult2?)null;
        }
    }

    /// <summary>
    /// Opens a window and returns the user's choice.
    /// </summary>
    public static DialogChoice? QueryResult(string title, string fileFilter, MessageButtons fileType, MessageIcon dialogMode)
    {
        using (new DisposableGuard())
        {
            return bridge.OpenWindow(title, fileFilter, fileType, dialogMode);
        }
    }

    /// <summary>
    /// Shows the initial message box with a single button that does nothing.
    /// </summary>
    public static void ShowInitialMessage()
    {
        string title = MessageCatalog.MessageTemplate103.Render();
        string message = MessageCatalog.MessageTemplate150.Render();
        MessageBoxCommandData button = new MessageBoxCommandData
        {
            ButtonType = MessageBoxButtonType.Ok,
            Text = MessageCatalog.MessageTemplate001.Render(),
            Callback = () => { }
        };
        ShowMessage(title, message, MessageBoxIconType2.Information, () => { }, [ button ]);
    }

    /// <summary>
    /// Returns the remote connection of the bridge.
    /// </summary>
    public static IRemoteConnection GetInfo()
    {
        return bridge.GetConnection();
    }

    /// <summary>
    /// Returns the bridge used to show dialogs.
    /// </summary>
    public static IDialogBridge GetService()
    {
        return bridge;
    }

    /// <summary>
    /// Registers the language, the translator and the dispatcher with the bridge.
    /// </summary>
    private static void ApplyLanguage(string e)
    {
        // Passing Localizer.Translate as a callback means bridge text follows whatever language
        // Localizer has loaded at call time. Actions from the bridge are dispatched through
        // ThreadHelper.Send with null state.
        bridge.RegisterHostCallback(e, Localizer.Translate, action => ThreadHelper.Send(action, null));
    }
}
