/*
 * Static gateway that forwards message boxes and prompts to a single MessageHost. SetService must
 * store the host before Initialize, which registers the host callback with the session's data path
 * and subscribes to the session's DataReady and Stopped events. DataReady re-registers the
 * callback with the event's label, and Stopped clears the initialized flag. Each show or prompt
 * call first checks the flag and the host, logging an error and doing nothing, or returning null,
 * when either is missing.
 */
using System;

using TalbeZa.Core.SharedCommands.MessageBoxCommands;

#nullable enable

internal sealed class MessageBoxService
{
    /// <summary>
    /// Both conditions are needed: a host that was set without Initialize, or a session that has
    /// stopped, still fails here.
    /// </summary>
    private static bool CheckForClient()
    {
        if (resetCoordinator && client != null)
        {
            return true;
        }

        Logger.Error(StringResolver.ResolveString(-1736841607), null);
        return false;
    }
    #region Internal Methods

    public static void Initialize(PluginSession session)
    {
        // Returning early while initialized keeps the callback from being registered again and the
        // handlers from being added twice.
        if (MessageBoxService.resetCoordinator)
            return;
        // The flag stays false on this path, so Initialize can be called again once SetService has
        // supplied a host.
        if (MessageBoxService.client == null)
        {
            Logger.Error(StringResolver.ResolveString(-1736841592), null);
            return;
        }
        MessageBoxService.resetCoordinator = true;

        MessageBoxService.UpdateMessageBoxCoordinator(session.GetDataPath());
        session.AddDataReady(new EventHandler<StatusChangedArgs>(MessageBoxService.ViewController_AfterRenderMessageBox));
        session.AddStopped(new EventHandler<EventArgs>(MessageBoxService.OnTreeSelectionChanged));
    }

    public static void SetService(MessageHost client)
    {
        // The assignment happens even when client is null; the null is only logged.
        Assertions.LogIfNull(client, StringResolver.ResolveString(-1736841671));
        MessageBoxService.client = client;
    }


    #endregion

    #region Private Methods

    private static void ViewController_AfterRenderMessageBox(object? sender, StatusChangedArgs e)
    {
        if (client != null)
        {
            MessageBoxService.UpdateMessageBoxCoordinator(e.GetLabel());
        }
    }

    private static void OnTreeSelectionChanged(object? sender, EventArgs e)
    {
        MessageBoxService.OnTreeSelectionCleared();
    }

    private static void OnTreeSelectionCleared()
    {
        // Only the flag is cleared and the host reference is kept, so a later Initialize works
        // without another SetService call.
        MessageBoxService.resetCoordinator = false;
    }

    /// <summary>
    /// Hands the host the path or label together with Localizer.fqo and Dispatch, which routes
    /// host-side actions through Dispatcher2.Run.
    /// </summary>
    private static void UpdateMessageBoxCoordinator(string? jsEvaluate)
    {
        if (client == null)
        {
            return;
        }

        string? _jsEvaluate = jsEvaluate;
        Func<string, object[], string> _rootRemapping = Localizer.fqo;
        Action<Action> _dispatch = MessageBoxService.Dispatch;
        client.RegisterHostCallback(_jsEvaluate, _rootRemapping, _dispatch);
    }

    public static void ShowMessage(string text, string title_text, MessageBoxIcon icon_type, Action onMessageBoxShown, MessageBoxButtonBinding[] buttons)
    {
        if (!MessageBoxService.CheckForClient())
        {
            return;
        }

        client.ShowMessageBox(text, title_text, icon_type, onMessageBoxShown, buttons);
    }

    public static void ShowMessage(ErrorCodes messageBox)
    {
        if (!MessageBoxService.CheckForClient())
        {
            return;
        }

        client.ShowMessageBox(messageBox);
    }


    public static void ShowNotice()
    {
        if (!MessageBoxService.CheckForClient())
        {
            return;
        }

        // The notice has empty body text, takes its title from Messages.hnd.Render(), and uses
        // no-op callbacks for both the button and the shown event.
        MessageBoxButtonBinding _btl = new MessageBoxButtonBinding();

        _btl.Kind = MessageBoxButtonType.Ok;
        _btl.Label = Localizer.fqo(StringResolver.ResolveString(-1736841632));

        _btl.ClickHandler = () => { };
        client.ShowMessageBox(string.Empty, Messages.hnd.Render(), MessageBoxIcon.Information, () => { }, new MessageBoxButtonBinding[] { _btl });
    }


    public static void ShowConfirmation(string text, string title_text, MessageBoxIcon icon_type, Action onMessageBoxShown, MessageBoxButtonBinding[] buttons)
    {
        if (!MessageBoxService.CheckForClient())
        {
            return;
        }

        // Takes the same arguments as ShowMessage but goes through the host's
        // ShowMessageBoxDeferred.
        client.ShowMessageBoxDeferred(text, title_text, icon_type, onMessageBoxShown, buttons);
    }

    public static btk? PromptChoice(string text, string title_text, string contactEmailInViewModel)
    {
        if (!MessageBoxService.CheckForClient())
        {
            // A null result means the service was not ready, not that the user chose nothing.
            return null;
        }

        var _messageBoxClicked = client.PromptChoice(text, title_text, contactEmailInViewModel);

        return _messageBoxClicked;
    }

    public static ExportResult? PromptResult(string text, string titleText, DialogButtons buttons, FilterSet messageBoxOptions)
    {
        if (!MessageBoxService.CheckForClient())
        {
            return null;
        }

        var _messageBoxClicked = client.OpenWindow(text, titleText, buttons, messageBoxOptions);

        return _messageBoxClicked;
    }

    public static IConnectionService GetSession()
    {
        // Unlike the other calls this skips CheckForClient, so it needs only a stored host; with
        // none, dereferencing client throws NullReferenceException.
        return client!.GetConnection();
    }


    private static void Dispatch(Action action)
    {
        Dispatcher2.Run(action, null);
    }
    #endregion

    #region Private Fields

    private static MessageHost? client;


    private static bool resetCoordinator = false;
    #endregion
}
