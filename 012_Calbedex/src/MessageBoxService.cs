/*
 * Sends every dialog request through one static IWebViewBridge. The bridge starts as a
 * MessageBoxBackend and can be replaced with SetService. Initialize configures the bridge with the
 * session's version number, a string formatter and a UiInvoker callback, then hooks the project
 * context's error and closed events. The closed event clears the bridge and resets the initialized
 * flag, so a later Initialize call registers the handlers again. Each show or prompt call runs
 * inside a BusyScope. The two ready-made boxes each build a single Close-type button from
 * MessageFactory text.
 */
using System;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;
using MessageBoxCommands = TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed class MessageBoxService
{
    /// <summary>
    /// Shared by every caller, so replacing it changes the target of all later show and prompt
    /// calls.
    /// </summary>
    private static IWebViewBridge messagesManager = new MessageBoxBackend();

    public static void SetService(IWebViewBridge manager)
    {
        // A manager replaces the current one only if ArgumentGuard.IsValid accepts it; otherwise
        // the previous bridge stays in place.
        if (ArgumentGuard.IsValid(manager, ResourceStrings.Get(1900398828)))
        {
            messagesManager = manager;
        }
    }

    /// <summary>
    /// Stops Initialize from registering the handlers twice while they are still active.
    /// </summary>
    private static bool isEventsInitialized = false;
    public static void Initialize(IProjectContext application)
    {
        if (isEventsInitialized)
        {
            return;
        }

        isEventsInitialized = true;

        SetMessageBoxManagerForCurrentRevitVersion(application.GetSession().GetVersionNumber());

        application.AddErrorHandler(new EventHandler<NotificationEventArgs>(MessageBoxExecution_OnDialogBoxShowing));
        application.AddClosedHandler(new EventHandler<EventArgs>(MessageBoxExecution_OnIdle));
    }

    private static void MessageBoxExecution_OnDialogBoxShowing(object sender, NotificationEventArgs e)
    {
        // Runs on every error notification and passes the event's dialog id where Initialize
        // passed the version number.
        SetMessageBoxManagerForCurrentRevitVersion(e.GetDialogId());

    }
    private static void MessageBoxExecution_OnIdle(object sender, EventArgs e)
    {
        ClearMessageBoxManager();

    }

    private static void ClearMessageBoxManager()
    {
        messagesManager.ClearBridge();

        // Resetting the flag after clearing lets the next Initialize call run its full setup
        // again.
        isEventsInitialized = false;
    }


    public static void ShowMessageBox(string title, string mainInstruction, MessageBoxCommands.MessageButtons messageicon, Action onCallback, MessageAction[] buttonsList)
    {
        using (new BusyScope())
        {
            messagesManager.ShowMessageBox(title, mainInstruction, messageicon, onCallback, buttonsList);
        }
    }

    public static void ShowMessageBox(MessageBoxRequest request)
    {
        using (new BusyScope())
        {
            messagesManager.ShowMessageBox(request);
        }
    }

    public static void ShowInfoMessageBox()
    {

        MessageAction closeExtension = new MessageAction();
        closeExtension.ResultType = MessageResultType.Close;
        closeExtension.Text = MessageFactory.CloseButtonText.GetText();
        closeExtension.OnPress = () => { };

        ShowMessageBox(string.Empty, MessageFactory.InfoMessageText.GetText(), MessageBoxCommands.MessageButtons.Warning, () => { }, new MessageAction[] { closeExtension });
    }

    /// <summary>
    /// Calls the bridge's ShowWarningBox rather than ShowMessageBox. It returns void, so callers
    /// have nothing to await.
    /// </summary>
    public static void ShowMessageBoxAsync(string title, string mainInstruction, MessageBoxCommands.MessageButtons messageicon, Action onCallback, MessageAction[] buttonsList)
    {
        using (new BusyScope())
        {
            messagesManager.ShowWarningBox(title, mainInstruction, messageicon, onCallback, buttonsList);
        }
    }

    public static MessageBoxResult? PromptForChoice(string title, string mainInstruction, string closeText, string threeDbutton, string buttonTitleA)
    {
        // Stays null if the bridge returns no choice. It is returned only after the BusyScope has
        // been disposed.
        MessageBoxResult? buttonResult = null;

        using (new BusyScope())
        {
            buttonResult = messagesManager.GetDialogChoice(title, mainInstruction, closeText, threeDbutton, buttonTitleA);
        }

        return buttonResult;
    }

    public static DialogResult? PromptForOption(string title, string mainInstruction, MessageButtons buttons, MessageIcon icon)
    {
        DialogResult? result = null;

        using (new BusyScope())
        {
            result = messagesManager.CreateView(title, mainInstruction, buttons, icon);
        }

        return result;
    }

    public static void ShowConfirmationBox()
    {
        string title = MessageFactory.ConfirmationTitle.GetText();
        string message = MessageFactory.ConfirmationMessage.GetText();

        MessageAction confirmButton = new MessageAction();
        confirmButton.ResultType = MessageResultType.Close;
        confirmButton.Text = MessageFactory.ConfirmationButtonText.GetText();
        confirmButton.OnPress = () => { };

        ShowMessageBox(title, message, MessageBoxCommands.MessageButtons.Warning, () => { }, new MessageAction[] { confirmButton });
    }

    public static IConnectionProvider GetContext()
    {
        return messagesManager.GetRootContext();
    }

    public static IWebViewBridge GetService()
    {
        return messagesManager;
    }

    private static void SetMessageBoxManagerForCurrentRevitVersion(string version)
    {
        // The formatter is passed as a Func<string, object[], string>. Each UI action is routed
        // through UiInvoker.Invoke with a null second argument.
        messagesManager.Configure(version, new Func<string, object[], string>(StringFormatter.Format), action => UiInvoker.Invoke(action, null));
    }
}
