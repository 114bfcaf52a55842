/*
 * Shows message boxes in a hosted web view, after Initialize has stored the URL, window factory,
 * text formatter and dispatcher. CreateWindow refuses to run before that. Every show overload
 * funnels into the eight-argument ShowMessageBox. On the dispatcher, it builds a window, numbers
 * the buttons from 1, and registers a command object whose click handler sets a dialog result,
 * closes the window and runs that button's callback. Closing without a click runs onClose instead.
 * ShowDialogAndGetResult reports the outcome through a captured local variable.
 */
using TalbeZa.Core.SharedCommands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

/// <summary>
/// Shows message boxes in a web-based dialog window.
/// </summary>
public static class MessageBoxService2
{
    /// <summary>
    /// Only Initialize sets this flag, and nothing resets it.
    /// </summary>
    private static bool isInitialized;

    private static string baseUrl;

    private static Func<string, object[], string> textFormatter;

    /// <summary>
    /// The default width and height are used only by the overloads that take no size.
    /// </summary>
    private static int defaultWidth = 400;

    private static int defaultHeight = 180;

    private static Func<string, IWindowHost> windowFactory = null;

    /// <summary>
    /// By default each action runs synchronously on the WPF application dispatcher. Passing a null
    /// dispatcher to Initialize restores this behaviour.
    /// </summary>
    private static Action<Action> uiDispatcher = action => Application.Current.Dispatcher.Invoke(action);

    private static bool loadSource = true;

    public static bool IsInitialized()
    {
        return isInitialized;
    }

    private static void SetInitialized(bool value)
    {
        isInitialized = value;
    }

    /// <summary>
    /// Every call overwrites all settings, so calling it again replaces the previous factory, URL
    /// and dispatcher.
    /// </summary>
    public static void Initialize(string url, Func<string, IWindowHost> factory, Func<string, object[], string> formatter, Action<Action> dispatcher, bool loadWebSource)
    {
        baseUrl = url;
        windowFactory = factory;
        // A null formatter becomes one that returns the text as given and ignores the arguments.
        textFormatter = formatter ?? ((text, args) => text);
        uiDispatcher = dispatcher ?? (action => Application.Current.Dispatcher.Invoke(action));
        loadSource = loadWebSource;
        SetInitialized(true);
    }

    private static IWindowHost CreateWindow(string windowName, int height, int width, Action onWindowClosed)
    {
        if (!IsInitialized())
            throw new Exception(StringTable.GetString(1874135820));

        IWindowHost window = windowFactory(windowName);
        window.SetWidth(width);
        window.SetSizeToContent(SizeToContent.Height);
        window.SetHeight(height);

        // When loading is off, the web view's source is left as the factory created it.
        if (loadSource)
        {
            string sourceUrl = baseUrl + StringTable.GetString(1874135807);
            window.GetWebView().Source = new Uri(sourceUrl);
        }

        CancelEventHandler closingHandler = null;
        closingHandler = (sender, e) =>
        {
            closingHandler -= closingHandler;
            if (onWindowClosed != null)
            {
                Window closedWindow = sender as Window;
                // A button click sets DialogResult before closing, so onWindowClosed runs only for
                // closes that have no result, such as the window being shut directly. It also runs
                // only when the sender is a Window.
                if (closedWindow != null && !closedWindow.DialogResult.HasValue)
                    onWindowClosed();
            }
        };
        window.AddClosingHandler(closingHandler);
        return window;
    }

    public static void ShowMessageBox(string headerText, string bodyText, MessageBoxCommands.MessageBoxIconType2 iconType, Action onClose, MessageBoxCommands.MessageBoxCommandData[] buttons)
    {
        ShowMessageBox(string.Empty, headerText, bodyText, iconType, onClose, buttons);
    }

    public static void ShowMessageBox(string windowName, string headerText, string bodyText, MessageBoxCommands.MessageBoxIconType2 iconType, Action onClose, MessageBoxCommands.MessageBoxCommandData[] buttons)
    {
        ShowMessageBox(windowName, headerText, bodyText, iconType, defaultWidth, defaultHeight, onClose, buttons);
    }

    public static MessageBoxCommands.MessageBoxResult2? ShowYesNo(string windowName, string headerText, string bodyText)
    {
        // The string-table texts are passed second-button first, as ShowDialogAndGetResult
        // expects.
        return ShowDialogAndGetResult(windowName, headerText, bodyText, StringTable.GetString(1874105099), StringTable.GetString(1874105089));
    }

    public static MessageBoxCommands.MessageBoxResult2? ShowDialogAndGetResult(string windowName, string headerText, string bodyText, string secondButtonText, string firstButtonText)
    {
        // The result stays null unless a button callback sets it, and onClose sets it back to
        // null.
        MessageBoxCommands.MessageBoxResult2? result = null;

        MessageBoxCommands.MessageBoxCommandData[] buttons = new MessageBoxCommands.MessageBoxCommandData[2];
        // The Primary button maps to Yes and the Secondary button to No. Each label goes through
        // textFormatter with no arguments.
        buttons[0] = new MessageBoxCommands.MessageBoxCommandData
        {
            ButtonType = MessageBoxCommands.MessageBoxButtonType.Primary,
            Callback = () => result = MessageBoxCommands.MessageBoxResult2.Yes,
            Text = textFormatter(firstButtonText, new object[0])
        };
        buttons[1] = new MessageBoxCommands.MessageBoxCommandData
        {
            ButtonType = MessageBoxCommands.MessageBoxButtonType.Secondary,
            Callback = () => result = MessageBoxCommands.MessageBoxResult2.No,
            Text = textFormatter(secondButtonText, new object[0])
        };

        ShowMessageBox(windowName, headerText, bodyText, MessageBoxCommands.MessageBoxIconType2.Question, () => result = null, buttons);
        return result;
    }

    public static void ShowMessageBox(string windowName, string headerText, string bodyText, MessageBoxCommands.MessageBoxIconType2 iconType, int width, int height, Action onClose, MessageBoxCommands.MessageBoxCommandData[] buttons)
    {
        uiDispatcher(() =>
        {
            IWindowHost window = CreateWindow(windowName, height, width, onClose);
            MessageBoxCommands commands = new MessageBoxCommands();
            Dictionary<int, Action> buttonActions = new Dictionary<int, Action>();
            List<MessageBoxCommands.MessageBoxComponentButtonInfo> buttonInfos = new List<MessageBoxCommands.MessageBoxComponentButtonInfo>();

            // IDs start at 1 and follow array order. For example, three buttons get IDs 1, 2 and
            // 3, and the clicked ID the web side reports looks up the matching callback.
            int buttonId = 1;
            foreach (MessageBoxCommands.MessageBoxCommandData button in buttons)
            {
                buttonInfos.Add(new MessageBoxCommands.MessageBoxComponentButtonInfo
                {
                    ButtonID = buttonId,
                    ButtonText = button.Text,
                    ButtonType = button.ButtonType
                });
                // Null callbacks are accepted here and skipped at click time. A null buttons array
                // throws in the foreach.
                buttonActions.Add(buttonId, button.Callback);
                buttonId++;
            }

            commands.MessageBoxInfo = new MessageBoxCommands.MessageBoxComponentInfo
            {
                MessageBoxButtonInfos = buttonInfos,
                MessageBoxHeaderText = headerText,
                MessageBoxBodyText = bodyText,
                MessageBoxIconType = iconType
            };
            commands.OnMessageBoxButtonClickAction = clickedButtonId =>
            {
                uiDispatcher(() =>
                {
                    // DialogResult is set before Close so the closing handler skips onClose. The
                    // button callback then runs after the window has closed.
                    window.SetDialogResult(true);
                    window.Close();
                    // An ID with no entry makes the dictionary indexer throw KeyNotFoundException.
                    Action action = buttonActions[clickedButtonId];
                    if (action != null)
                        action();
                });
            };

            // The commands are registered before GetDialogResult, so clicks have a handler from
            // the moment the dialog is shown.
            window.GetWebView().RegisterCommands<MessageBoxCommands>(commands);
            window.GetDialogResult();
        });
    }
}
