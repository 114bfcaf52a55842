/*
 * Connects the host to dialog and document-window UI. Message calls go to MessageBoxService after
 * defaults are filled in, while ShowMessageBox converts its own button and icon enums to WPF ones
 * for avh.Show and maps the WPF result back. A single document window is tracked through a weak
 * reference. GetOrOpenDocument reuses that window while it is still available; otherwise it has
 * DocumentOpenState.CreateAndShow run through the subscription hub and waits briefly.
 * ForwardUpdate, SetDocumentState and CloseDocument act on the window only while it is still
 * reachable.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

[ComVisible(false)]
public sealed class WebViewBridge : IHostBridge
{
    private bool isShowingMessage;

    private nint windowHandle;

    private readonly ISubscriptionHub subscriptionHub;

    private ICadConnection cadConnection;

    /// <summary>
    /// Weak, so this bridge does not keep the window alive. Every use first checks TryGetTarget and
    /// quietly does nothing once the window has been collected.
    /// </summary>
    private WeakReference<App.WebView.dje_zWV9N78UFZUBJ98N47TCH9KF336QRZRKYRMH2CALG_dortatix> documentWindow;

    public WebViewBridge()
    {
        subscriptionHub = new UiDispatcher2();
        windowHandle = IntPtr.Zero;
    }

    /// <summary>
    /// Fallback size passed when MessageBoxOptions leaves height or width unset.
    /// </summary>
    private static readonly int DefaultHeight = 400;

    private static readonly int DefaultWidth = 200;

    private static readonly string DefaultTitle = ResourceStringLoader.LookupString(1372527499);

    private static readonly string DefaultMessage = ResourceStringLoader.LookupString(1372545753);

    public void Initialize(string name, Func<string, object[], string> translate, Action<Action> dispatch)
    {
        // The content factory delegate is cached in a static field, so later Initialize calls
        // reuse it. Each call also replaces cadConnection with a new PluginBridge.
        MessageBoxService.Initialize(name, WebViewBridge.ContentFactories.ContentFactory ?? (WebViewBridge.ContentFactories.ContentFactory = new Func<string, IDialogWindow>(WebViewBridge.ContentFactories.Instance.CreateContent)), translate, dispatch, true);
        cadConnection = new PluginBridge();
    }

    public void Shutdown()
    {
        ISubscriptionHub hub = subscriptionHub;
        if (hub == null)
        {
            return;
        }

        hub.UnsubscribeAll();
    }

    public void SetWindowHandle(nint handle)
    {
        windowHandle = handle;
    }

    public void ShowMessage(string title, string message, MessageBoxButtons buttons, Action callback, params MessageBoxButton2[] customButtons)
    {
        MessageBoxService.Show(title, message, buttons, callback, customButtons);
    }

    public void ShowMessage(MessageBoxOptions options)
    {
        // A single OK button is built on each call but used only when the options give no buttons.
        MessageBoxButton2[] defaultButtons = new MessageBoxButton2[1];
        MessageBoxButton2 okButton = new MessageBoxButton2();
        okButton.unh = MessageFactory.tdn.ToLocalizedText();
        okButton.uni = default(ButtonType);
        defaultButtons[0] = okButton;
        string title = options.GetTitle();
        if (title == null)
        {
            title = DefaultTitle;
        }

        // Every unset option falls back to a default. For example, options with only a message
        // show DefaultTitle at 400 high and 200 wide, with the one OK button.
        MessageBoxService.Show(title, options.GetMessage() ?? DefaultMessage, options.GetDetails(), options.GetIcon(), options.GetHeight().HasValue ? options.GetHeight().Value : DefaultHeight, options.GetWidth().HasValue ? options.GetWidth().Value : DefaultWidth, options.GetCallback(), options.GetButtons() ?? defaultButtons);
    }

    public void ShowMessageOnce(string title, string message, MessageBoxButtons buttons, Action callback, params MessageBoxButton2[] customButtons)
    {
        // The flag is set only for the duration of the ShowMessage call. It therefore blocks only
        // calls that arrive while that call is still running, such as nested ones, and those calls
        // are logged and dropped.
        if (isShowingMessage)
        {
            Logger.LogWarning(ResourceStringLoader.LookupString(1372569567), null);
            return;
        }

        isShowingMessage = true;
        ShowMessage(title, message, buttons, callback, customButtons);
        isShowingMessage = false;
    }

    public MessageBoxResult2? PromptForResult(string title, string message, string firstOption, string secondOption, string thirdOption)
    {
        return MessageBoxService.ShowChoice(title, message, firstOption, secondOption, thirdOption);
    }

    public DialogOutcome ShowMessageBox(string title, string message, DialogButtons buttons, MessageBoxIcon icon)
    {
        // Buttons and icon are converted to WPF types before the call, and the WPF result is
        // converted back. Any value outside the mapped cases throws ArgumentOutOfRangeException.
        return ToDialogOutcome(avh.Show(title, message, ToMessageBoxButton(buttons), ToMessageBoxImage(icon)));
    }

    private static System.Windows.MessageBoxButton ToMessageBoxButton(DialogButtons buttons)
    {
        switch (buttons)
        {
            case DialogButtons.OK:
                return System.Windows.MessageBoxButton.OK;
            case DialogButtons.OKCancel:
                return System.Windows.MessageBoxButton.OKCancel;
            case DialogButtons.YesNoCancel:
                return System.Windows.MessageBoxButton.YesNoCancel;
            case DialogButtons.YesNo:
                return System.Windows.MessageBoxButton.YesNo;
            default:
                throw new ArgumentOutOfRangeException(ResourceStringLoader.LookupString(1372569502), buttons, string.Format(ResourceStringLoader.LookupString(1372569483), buttons));
        }
    }

    private static System.Windows.MessageBoxImage ToMessageBoxImage(MessageBoxIcon icon)
    {
        switch (icon)
        {
            case MessageBoxIcon.None:
                return System.Windows.MessageBoxImage.None;
            case MessageBoxIcon.Error:
                // Error is sent to WPF as Hand.
                return System.Windows.MessageBoxImage.Hand;
            case MessageBoxIcon.Question:
                return System.Windows.MessageBoxImage.Question;
            case MessageBoxIcon.Exclamation:
                return System.Windows.MessageBoxImage.Exclamation;
            case MessageBoxIcon.Asterisk:
                return System.Windows.MessageBoxImage.Asterisk;
        }

        throw new ArgumentOutOfRangeException(ResourceStringLoader.LookupString(1372569394), icon, string.Format(ResourceStringLoader.LookupString(1372569407), icon));
    }

    private static DialogOutcome ToDialogOutcome(System.Windows.MessageBoxResult result)
    {
        switch (result)
        {
            case System.Windows.MessageBoxResult.None:
                return DialogOutcome.None;
            case System.Windows.MessageBoxResult.OK:
                return DialogOutcome.OK;
            case System.Windows.MessageBoxResult.Cancel:
                return DialogOutcome.Cancel;
            case System.Windows.MessageBoxResult.Yes:
                return DialogOutcome.Yes;
            case System.Windows.MessageBoxResult.No:
                return DialogOutcome.No;
            default:
                throw new ArgumentOutOfRangeException(ResourceStringLoader.LookupString(1372569323), result, null);
        }
    }

    public ICadConnection GetHandler()
    {
        // Creates the connection lazily if Initialize has not already set one.
        return cadConnection ?? (cadConnection = new PluginBridge());
    }

    public IAnnotationSession GetOrOpenDocument(MessageFactory.FormattedMessage request)
    {
        WebViewBridge.DocumentOpenState state = new WebViewBridge.DocumentOpenState();
        state.Request = request;
        // A live, available window receives the request and is returned without creating anything
        // new.
        if (documentWindow != null)
        {
            if (documentWindow.TryGetTarget(out var window))
            {
                // A window that is gone or fails the IsAvailable check is forgotten, so a new one is
                // created below.
                if (window == null || !window.IsAvailable())
                {
                    documentWindow = null;
                }
                else
                {
                    window.OnEventReceived(state.Request);
                    return window;
                }
            }
        }

        state.Document = null;
        state.CompletionSignal = new ManualResetEventSlim();
        // CreateAndShow is passed to subscriptionHub.UnsubscribeCommand under a looked-up key.
        // This thread then waits at most two seconds for the signal. If Document is still null
        // after that, null is returned and no reference is kept.
        subscriptionHub.UnsubscribeCommand(ResourceStringLoader.LookupString(1372569296), state.CreateAndShow);
        state.CompletionSignal.Wait(TimeSpan.FromSeconds(2d));
        if (state.Document != null)
        {
            documentWindow = new WeakReference<App.WebView.dje_zWV9N78UFZUBJ98N47TCH9KF336QRZRKYRMH2CALG_dortatix>(state.Document);
        }

        return state.Document;
    }

    public void ForwardUpdate(MessageFactory.FormattedMessage update)
    {
        if (documentWindow == null)
        {
            return;
        }

        if (!documentWindow.TryGetTarget(out var window))
        {
            return;
        }

        window.OnEventReceived(update);
    }

    public void CloseDocument()
    {
        if (documentWindow != null && documentWindow.TryGetTarget(out var window))
        {
            // The window is notified through OnStarted and then forgotten, so the next
            // GetOrOpenDocument creates a new one.
            window.OnStarted();
            documentWindow = null;
        }
    }

    public void SetDocumentState(bool state, bool force = false)
    {
        if (documentWindow == null)
        {
            return;
        }

        if (!documentWindow.TryGetTarget(out var window))
        {
            return;
        }

        window.OnFlagChanged(state, force);
    }

    /// <summary>
    /// Shared between GetOrOpenDocument and the CreateAndShow callback. The request goes in, the
    /// created window comes out, and the signal tells the waiting caller the callback has finished.
    /// </summary>
    private sealed class DocumentOpenState
    {
        public App.WebView.dje_zWV9N78UFZUBJ98N47TCH9KF336QRZRKYRMH2CALG_dortatix Document;

        public MessageFactory.FormattedMessage Request;

        public ManualResetEventSlim CompletionSignal;

        internal void CreateAndShow()
        {
            // If the constructor throws, Document stays null. If OnEventReceived or Show throws,
            // Document is already set and is still returned. Exceptions are swallowed, and the
            // finally always sets the signal so the waiting caller is released.
            try
            {
                Document = new App.WebView.dje_zWV9N78UFZUBJ98N47TCH9KF336QRZRKYRMH2CALG_dortatix();
                Document.OnEventReceived(Request);
                Document.Show();
            }
            catch
            {
            }
            finally
            {
                CompletionSignal.Set();
            }
        }
    }

    [Serializable]
    private sealed class ContentFactories
    {
        public static Func<string, IDialogWindow> ContentFactory;

        public static readonly WebViewBridge.ContentFactories Instance = new WebViewBridge.ContentFactories();

        /// <summary>
        /// The name argument is not used, and every call creates a new WebViewWindow.
        /// </summary>
        internal IDialogWindow CreateContent(string name)
        {
            return WebViewWindow.Create();
        }
    }
}
