/*
 * Base for upload plugins that assembles the web view command binding, decides whether the plugin
 * may start, and routes collaboration notifications to the client. Subclasses supply their
 * commands and their session through the two abstract methods, and GetConfig then appends the
 * shared commands. CreateRouter builds a MessageNotifier whose callback reaches OnNotification,
 * which pushes each message to the CollabClientService of the current view.
 */
using System;
using System.Collections.Generic;
using TalbeZa.Core.SharedCommands;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.RPC.Commands;

public abstract class UploadPluginBase : PluginBase
{
    private MessageNotifier _router;

    protected abstract IClientSession GetCollabTarget();

    protected abstract void AddCommands2(ref List<CommandModule> commands);

    public MessageNotifier GetRouter()
    {
        return this._router;
    }

    private void SetRouter(MessageNotifier router)
    {
        this._router = router;
    }

    /// <summary>
    /// Sealed so the order stays fixed: subclass commands come first, then the shared web view
    /// commands with a WebProgressService behaviour, then SessionCommands, all bound to the session
    /// from GetCollabTarget.
    /// </summary>
    protected sealed override CommandBinding GetConfig()
    {
        CommandBinding setupData = default(CommandBinding);
        List<CommandModule> exposedCommandBaseList = new List<CommandModule>();
        this.AddCommands2(ref exposedCommandBaseList);
        IClientSession collabTarget = this.GetCollabTarget();
        WebViewSharedCommands webViewSharedCommands = new WebViewSharedCommands();
        webViewSharedCommands.WebViewSharedCommandsBehaviour = new WebProgressService();
        exposedCommandBaseList.Add(webViewSharedCommands);
        exposedCommandBaseList.Add(new SessionCommands());
        setupData.Commands = exposedCommandBaseList;
        setupData.Session = collabTarget;
        return setupData;
    }

    public bool IsEnabled()
    {
        return true;
    }

    public void Refresh()
    {
        this.OnBeforeClose();
    }

    protected override bool RunningInternal()
    {
        if (!this.IsEnabled())
        {
            Logger.LogInfo(ResourceStringLoader.LookupString(1372531434), null);
            return false;
        }

        // When the user's storage asks for the autoload message, a dialog with a Cancel button and
        // a primary OK button that does nothing is shown, and startup returns false.
        // base.RunningInternal is reached only when no message is due.
        if (this.GetSession().GetUserStorage().ShouldShowAutoloadMessage())
        {
            MessageBoxButton2 messageBoxButton = new MessageBoxButton2();
            messageBoxButton.Type = ButtonType.Primary;
            messageBoxButton.Text = MessageFactory.Current2.GetOkText();
            messageBoxButton.Action = delegate () { };
            DialogServiceProxy.ShowMessage(ResourceStringLoader.LookupString(1372531357), ResourceStringLoader.LookupString(1372531319), MessageBoxButtons.Cancel, delegate () { }, new MessageBoxButton2[] { messageBoxButton });
            return false;
        }

        return base.RunningInternal();
    }

    protected override void CreateRouter()
    {
        this.SetRouter(new MessageNotifier(new Action<string, MessageNotifier.NotificationLevel, int>(Collab_OnEvent)));
    }

    protected override void OnNotification(string message, MessageNotifier.NotificationLevel level, int loopCount)
    {
        // Messages are dropped when there is no factory or no view, because delivery goes through
        // the factory to the view's CollabClientService.
        if (this.GetFactory() != null)
        {
            if (this.GetView() != null)
            {
                this.InvokeOnTarget(delegate (CollabClientService client)
                {
                    client.SendMessage(message, level, loopCount);
                }, this.GetView());
            }
        }
    }

    /// <summary>
    /// Targets the current view without the null checks that OnNotification makes.
    /// </summary>
    protected void InvokeForCollab(Action<CollabClientService> callback)
    {
        this.GetFactory().ExecuteOnCollab<CollabClientService>(this.GetView(), callback);
    }

    protected void InvokeOnTarget(Action<CollabClientService> callback, IClientSession target)
    {
        this.GetFactory().ExecuteOnCollab<CollabClientService>(target, callback);
    }

    private void Collab_OnEvent(string message, MessageNotifier.NotificationLevel level, int loopCount)
    {
        this.OnNotification(message, level, loopCount);
    }
}
