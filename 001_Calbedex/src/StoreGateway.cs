/*
 * A static gateway to a message box service. SetStore must be called first, then Attach with a
 * session. Attach registers scripts for the session's site address and subscribes to site changes
 * and session end. Every show and query method goes through IsGuiRegistered: if the gateway is not
 * attached or has no service, the call logs an error and does nothing, and a query returns null.
 * When the session ends, the registered flag is cleared so that a later Attach runs its setup
 * again.
 */
using System;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed class StoreGateway
{
    private static IMessageBoxService _gui;
    private static bool _isRegistered;

    public static void Attach(SessionManager session)
    {
        // This early return keeps a second Attach from registering scripts and adding the same
        // event handlers twice.
        if (_isRegistered)
        {
            return;
        }

        // An Attach made before SetStore leaves the flag clear, so a later Attach still adds the
        // handlers.
        if (_gui == null)
        {
            FileLogger.Error("Cannot register plugin before Plugin Gui has been initialized.", null);
            return;
        }

        _isRegistered = true;
        RegisterScripts(session.GetSiteAddress());
        session.AddSiteChanged(OnSiteChanged);
        session.AddSessionEnded(OnSessionEnded);
    }

    /// <summary>
    /// When the site changes, scripts are registered again under the new label from the event args.
    /// </summary>
    private static void OnSiteChanged(object sender, ContextEventArgs args)
    {
        if (_gui != null)
        {
            RegisterScripts(args.GetLabel());
        }
    }

    private static void OnSessionEnded(object sender, EventArgs args)
    {
        Deregister();
    }

    /// <summary>
    /// Clears only the flag, so shows and queries are refused until Attach runs again.
    /// </summary>
    private static void Deregister()
    {
        _isRegistered = false;
    }

    /// <summary>
    /// A null service fails this check, so a gateway that has a service can never be reset to none.
    /// </summary>
    public static void SetStore(IMessageBoxService gui)
    {
        CheckHelpers.IsPresent(gui, nameof(gui));
        _gui = gui;
    }

    public static void ShowMessage(string title, string message, MessageBoxButtons buttons,
        Action callback, params MessageBoxButtonDefinition[] addedButtons)
    {
        if (!IsGuiRegistered())
        {
            return;
        }

        _gui.ShowMessageBox(title, message, buttons, callback, addedButtons);
    }

    public static void ShowMessage(MessageBoxPreset options)
    {
        if (!IsGuiRegistered())
        {
            return;
        }

        _gui.ShowMessageBox(options);
    }

    /// <summary>
    /// Shows the generic information text with one translated button and no title. Both the button
    /// action and the callback do nothing, so the dialog only tells the user something.
    /// </summary>
    public static void ShowDefaultMessage()
    {
        if (!IsGuiRegistered())
        {
            return;
        }

        var okButton = new MessageBoxButtonDefinition
        {
            ButtonKind = default(MessageBoxButtons2),
            ButtonLabel = Localizer.Translate(StringResolver.Resolve(539613811)),
            ClickAction = () => { }
        };
        _gui.ShowMessageBox(string.Empty, ErrorCatalog.GenericInformation.GetText(), MessageBoxButtons.Custom, () => { },
            new[]
            {
                okButton
            });
    }

    public static void ShowMessageDeferred(string title, string message, MessageBoxButtons buttons,
        Action callback, params MessageBoxButtonDefinition[] addedButtons)
    {
        if (!IsGuiRegistered())
        {
            return;
        }

        _gui.ShowMessageBoxAsync(title, message, buttons, callback, addedButtons);
    }

    /// <summary>
    /// Null here means the gateway is not registered, which is different from any outcome the
    /// dialog can return.
    /// </summary>
    public static MessageBoxOutcome? QueryStatus(string title, string message, string noButtonCustomText)
    {
        if (!IsGuiRegistered())
        {
            return null;
        }

        return _gui.ShowConfirmDialog(title, message, noButtonCustomText);
    }

    public static DialogResult2? QueryValue(string title, string message, MessageButtons buttons,
        MessageIcon icon)
    {
        if (!IsGuiRegistered())
        {
            return null;
        }

        return _gui.ShowFileDialog(title, message, buttons, icon);
    }

    /// <summary>
    /// There is no registration check here, so SetStore must already have run; otherwise _gui is
    /// null.
    /// </summary>
    public static IClientConnection GetCurrentState()
    {
        return _gui.GetDialogResult();
    }

    private static void RegisterScripts(string address)
    {
        // Reads the static field once, so the null check and the call use the same service
        // instance.
        var gui = _gui;
        if (gui == null)
        {
            return;
        }

        gui.RegisterScript(address, Localizer.Translate, action => ActionRunner.Run(action, null));
    }

    private static bool IsGuiRegistered()
    {
        if (_isRegistered && _gui != null)
        {
            return true;
        }

        FileLogger.Error("Cannot call commands on shared project before plugin is registered.", null);
        return false;
    }
}
