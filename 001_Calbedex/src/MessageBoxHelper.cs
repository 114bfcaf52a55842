/*
 * Shows message dialogs through an injected window factory after Initialize stores the factory,
 * root URI, translator, invoker and header flag in static fields. Every ShowMessage overload ends
 * in the full one, which runs through the invoker, gets a window from PrepareWindow, numbers the
 * buttons from 1 and maps each number to its click action. A button click sets DialogResult to
 * true, closes the window and runs that action. Closing any other way leaves DialogResult null,
 * and only then does the close callback run. ShowChoice and ShowChoiceWithButtons build a
 * two-button yes/no dialog and return the choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using TalbeZa.Core.SharedCommands;

[System.Runtime.InteropServices.ComVisible(false)]
public static class MessageBoxHelper
{
    static bool initialised;
    static string rootUriPart;
    static Func<string, object[], string> translator;
    static int defaultWidth = 400;
    static int defaultHeight = 180;
    static Func<string, IDialogWindow> appCreator = null;
    /// <summary>
    /// Used even before Initialize; Dispatcher.Invoke runs the action synchronously on the
    /// application's UI thread.
    /// </summary>
    static Action<Action> invoker = (a) => Application.Current.Dispatcher.Invoke(a);
    static bool generateHeader = true;

    public static bool IsInitialized()
    {
        return initialised;
    }

    static void SetInitialized(bool value)
    {
        initialised = value;
    }

    public static void Initialize(string prootUriPart, Func<string, IDialogWindow> pappCreator, Func<string, object[], string> ptranslator, Action<Action> pinvoker, bool pgenerateHeader)
    {
        rootUriPart = prootUriPart;
        appCreator = pappCreator;
        if (ptranslator != null)
        {
            translator = ptranslator;
        }
        else
        {
            // Without a translator, texts are shown as given and the arguments are ignored.
            translator = (text, args) => text;
        }

        if (pinvoker != null)
        {
            invoker = pinvoker;
        }
        else
        {
            invoker = (a) => Application.Current.Dispatcher.Invoke(a);
        }

        generateHeader = pgenerateHeader;
        SetInitialized(true);
    }

    #region PRIVATE METHODS

    static IDialogWindow PrepareWindow(string title, int width, int maxheight, Action closeCallback)
    {
        if (!IsInitialized())
        {
            // Initialize must run before any dialog is shown.
            throw new Exception(StringResolver.Resolve(539505673));
        }

        IDialogWindow app = appCreator(title);

        app.SetHeight(maxheight);
        app.SetSizeToContent(SizeToContent.Height);
        app.Width = width;
        if (generateHeader)
        {
            string tempurl = rootUriPart + StringResolver.Resolve(539511740);
            app.GetDataContext().Source = new Uri(tempurl);
        }

        // Button clicks set DialogResult to true before closing, so this callback fires only when
        // the window is closed without a button.
        CancelEventHandler cancelEventHandler = (sendr, evt) =>
        {
            if (closeCallback != null)
            {
                Window tempWin = sendr as Window;
                if (tempWin != null && tempWin.DialogResult == null)
                {
                    closeCallback();
                }
            }
        };

        app.AddClosingHandler(cancelEventHandler);

        return app;
    }

    #endregion

    public static void ShowMessage(string headerText, string bodyText, MessageBoxCommands.MessageBoxButtons iconType, Action closeCallback, MessageBoxCommands.MessageBoxButtonDefinition[] buttons)
    {
        ShowMessage(string.Empty, headerText, bodyText, iconType, closeCallback, buttons);
    }

    public static void ShowMessage(string title, string headerText, string bodyText, MessageBoxCommands.MessageBoxButtons iconType, Action closeCallback, MessageBoxCommands.MessageBoxButtonDefinition[] buttons)
    {
        ShowMessage(title, headerText, bodyText, iconType, defaultWidth, defaultHeight, closeCallback, buttons);
    }

    public static MessageBoxCommands.MessageBoxOutcome? ShowChoice(string title, string headerText, string bodyText)
    {
        // The no text comes first and the yes text second, matching the parameter order of
        // ShowChoiceWithButtons.
        return ShowChoiceWithButtons(title, headerText, bodyText, StringResolver.Resolve(539602686), StringResolver.Resolve(539602567));
    }

    public static MessageBoxCommands.MessageBoxOutcome? ShowChoiceWithButtons(string title, string headerText, string bodyText, string noButtonText, string yesButtonText)
    {
        MessageBoxCommands.MessageBoxOutcome? buttonClicked = null;

        MessageBoxCommands.MessageBoxButtonDefinition[] buttons = new MessageBoxCommands.MessageBoxButtonDefinition[2];

        MessageBoxCommands.MessageBoxButtonDefinition buttonInfo;
        buttonInfo = new MessageBoxCommands.MessageBoxButtonDefinition();
        buttonInfo.ButtonKind = MessageBoxCommands.MessageBoxButtons2.PrimaryButton;
        // The lambdas write into the local buttonClicked, which is returned after ShowMessage. The
        // yes button is index 0 and so gets ID 1; the no button gets ID 2.
        buttonInfo.ClickAction = () => buttonClicked = MessageBoxCommands.MessageBoxOutcome.Yes;
        buttonInfo.ButtonLabel = translator(yesButtonText, new object[0]);
        buttons[0] = buttonInfo;

        buttonInfo = new MessageBoxCommands.MessageBoxButtonDefinition();
        buttonInfo.ButtonKind = MessageBoxCommands.MessageBoxButtons2.StandardButton;
        buttonInfo.ClickAction = () => buttonClicked = MessageBoxCommands.MessageBoxOutcome.No;
        buttonInfo.ButtonLabel = translator(noButtonText, new object[0]);
        buttons[1] = buttonInfo;

        // Closing without a button resets the result to null, so a dismissed dialog reports no
        // choice.
        ShowMessage(title, headerText, bodyText, MessageBoxCommands.MessageBoxButtons.Question, () => buttonClicked = null, buttons);
        return buttonClicked;
    }

    public static void ShowMessage(string title, string headerText, string bodyText, MessageBoxCommands.MessageBoxButtons iconType, int width, int maxheight, Action closeCallback, MessageBoxCommands.MessageBoxButtonDefinition[] buttons)
    {
        invoker(() =>
        {
            IDialogWindow app = PrepareWindow(title, width, maxheight, closeCallback);

            var messageParams = new MessageBoxCommands();
            var actions = new Dictionary<int, Action>();
            var buttonInfos = new List<MessageBoxCommands.MessageBoxComponentButtonInfo>();
            // IDs start at 1: three buttons get 1, 2 and 3, and clicking ID 2 runs the second
            // button's ClickAction.
            int buttonCounter = 1;
            foreach (var bi in buttons)
            {
                buttonInfos.Add(new MessageBoxCommands.MessageBoxComponentButtonInfo() { ButtonID = buttonCounter, ButtonText = bi.ButtonLabel, ButtonType = bi.ButtonKind });
                // A null ClickAction is allowed, because the click handler checks for it.
                actions.Add(buttonCounter, bi.ClickAction);
                buttonCounter++;
            }

            messageParams.MessageBoxInfo = new MessageBoxCommands.MessageBoxComponentInfo()
            {
                MessageBoxButtonInfos = buttonInfos,
                MessageBoxHeaderText = headerText,
                MessageBoxBodyText = bodyText,
                MessageBoxIconType = iconType
            };
            messageParams.OnMessageBoxButtonClickAction = (buttonID) =>
            {
                invoker(() =>
                {
                    // DialogResult is set before Close so the closing handler from PrepareWindow
                    // skips closeCallback.
                    app.SetDialogResult(true);
                    app.Close();
                    Action buttonAction = actions[buttonID];
                    if (buttonAction != null)
                    {
                        // perform action connected to the button being pressed
                        buttonAction();
                    }
                });
            };

            app.GetDataContext().iky<MessageBoxCommands>(messageParams);
            app.GetDialogResult();
        });
    }
}
