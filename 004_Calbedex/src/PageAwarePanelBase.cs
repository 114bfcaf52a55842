/*
 * Base for a comments panel tied to the viewer's current page. CreateBundle asks the subclass for
 * its pane session and commands, then adds the shared web-view, session and comment-service
 * commands. The comment commands built there are reused by AddCommentCommands and
 * ShowCommentsDialog, so CreateBundle must run before either of them. Messages from MessageBridge
 * go to CommentClientService on the plugin host's default session. Browser windows for a single
 * comment or for the whole list use URLs built from the page address and the project id, and they
 * open on the dispatcher.
 */
using Calbedex.Plugins.Core.Comments;
using Calbedex.Plugins.Core.RPC.Commands;
using TalbeZa.Core.SharedCommands;
using System;
using System.Collections.Generic;

internal abstract class PageAwarePanelBase : IServiceHost
{
    public MessageRouter MessageBridge;
    /// <summary>
    /// Set in CreateBundle and null until then; AddCommentCommands and ShowCommentsDialog add this
    /// same instance to their lists.
    /// </summary>
    private CommentServiceCommands commentCommands;
    public static Func<string> TitleProvider;
    private static readonly object titleLock = new object();

    protected abstract IClientSession CreatePaneContent(ref List<CommandModuleBase> commands);
    protected abstract CommandSet CreateCommands();

    /// <summary>
    /// The page address is the base of every URL that this class opens.
    /// </summary>
    public override string GetPageTitle()
    {
        return GetViewerPanel().GetModel().GetAddress();
    }

    /// <summary>
    /// The provider is static and shared by all panels, and the lock covers reading the delegate
    /// and calling it; a null provider gives a null title.
    /// </summary>
    public static string GetSharedTitle()
    {
        lock (titleLock)
        {
            return TitleProvider?.Invoke();
        }
    }

    /// <summary>
    /// The subclass creates its session while it fills the command list; the comment commands are
    /// created last and wrap the subclass's CommandSet together with this panel.
    /// </summary>
    protected sealed override ElementBundle CreateBundle()
    {
        ElementBundle bundle = default(ElementBundle);
        List<CommandModuleBase> remoteCommands = new List<CommandModuleBase>();
        IClientSession session = CreatePaneContent(ref remoteCommands);

        WebViewSharedCommands sharedCommands = new WebViewSharedCommands();
        sharedCommands.WebViewSharedCommandsBehaviour = new ProgressReporter();
        remoteCommands.Add(sharedCommands);
        remoteCommands.Add(new SessionCommands());

        CommandSet commandSet = CreateCommands();
        commentCommands = new CommentServiceCommands(commandSet, this);
        remoteCommands.Add(commentCommands);

        bundle.Element = session;
        bundle.Children = remoteCommands;
        return bundle;
    }

    /// <summary>
    /// Depends on CreateBundle having already set commentCommands, which is appended after the base
    /// commands.
    /// </summary>
    public override void AddCommentCommands(ref List<CommandModuleBase> local)
    {
        base.AddCommentCommands(ref local);
        local.Add(commentCommands);
    }

    /// <summary>
    /// Activation succeeds only for an archived viewer panel with comments available. For example,
    /// archived and restricted shows an error dialog and returns false; not archived returns false
    /// without checking comments; archived, unrestricted and comments on returns true. Every
    /// refusal calls OnUIFinishedClosing.
    /// </summary>
    protected override bool CanActivate()
    {
        IViewerPanel viewerPanel = GetViewerPanel();
        ArgumentGuard.NotNull(viewerPanel, StringTable.Get(-1170369449), StringTable.Get(-1170369374));
        if (viewerPanel.GetIsArchived())
        {
            if (FeatureFlags.IsRestricted())
            {
                string title = ErrorFactory.ErrorMessage103.GetMessage();
                string message = ErrorFactory.ErrorMessage104.GetMessage();
                MessageBoxCommands.MessageBoxRequest arg = new MessageBoxCommands.MessageBoxRequest
                {
                    Kind = MessageBoxCommands.MessageBoxKind.Ok,
                    Text = ErrorFactory.ErrorMessage001.GetMessage(),
                    OnClick = () => { }
                };
                Dialogs.ShowMessage(title, message, MessageBoxCommands.MessageBoxStyle.Error, () => { }, new MessageBoxCommands.MessageBoxRequest[] { arg });
                OnUIFinishedClosing();
                return false;
            }
        }
        // Because of short-circuiting, IsCommentsAvailable and its possible refresh run only for
        // archived panels.
        if (!viewerPanel.GetIsArchived() || !IsCommentsAvailable())
        {
            OnUIFinishedClosing();
            return false;
        }
        // Always true at this point, because the non-archived case has already returned.
        return viewerPanel.GetIsArchived();
    }

    private bool IsCommentsAvailable()
    {
        // The viewer panel is refreshed before the comments flag is read whenever the feature
        // flags are not cached.
        if (!FeatureFlags.IsCached())
        {
            GetViewerPanel().Refresh();
        }
        return IsCommentsFeatureEnabled();
    }

    private bool IsCommentsFeatureEnabled()
    {
        // Offline mode turns comments off regardless of the Comments flag.
        return !FeatureFlags.IsOffline() && FeatureFlags.IsEnabled(CollabFeature.Comments, true);
    }

    protected sealed override void SetupMessageBridge()
    {
        MessageBridge = new MessageRouter((methodName, message, resourceId) => DispatchCommentMessage(methodName, message, resourceId));
    }

    public void OpenCommentUrl(EntityId commentId)
    {
        EntityId projectId = GetProjectContext().ProjectId.Value;
        BrowserWindow window = new BrowserWindow();
        window.SetTitle(StringTable.Get(-1170369382));
        window.SetHorizontalScreenFraction(0.75);
        window.SetVerticalScreenFraction(0.75);
        window.SetCenterOnMainScreenEveryShow(true);
        string url = GetPageTitle() + StringTable.Get(-1170370032);
        // The URL is the page address, a fixed path part, the project id, another fixed part and
        // then the comment id; the Uri constructor throws if the result is malformed.
        window.SetInitialUrl(new Uri(string.Concat(url, StringTable.Get(-1170371284), projectId.ToString(), StringTable.Get(-1170369304), commentId.ToString())).ToString());

        // This window gets only the shared and session commands, not the comment commands.
        List<CommandModuleBase> remoteCommands = new List<CommandModuleBase>();
        WebViewSharedCommands sharedCommands = new WebViewSharedCommands() { WebViewSharedCommandsBehaviour = new ProgressReporter() };
        remoteCommands.Add(sharedCommands);
        remoteCommands.Add(new SessionCommands());
        window.SetCommands(remoteCommands);

        // Runs on the dispatcher: the window's session is created first, then attached to the
        // plugin host.
        void action()
        {
            IClientSession session = GetPluginHost().RunCommands(window);
            GetPluginHost().Attach(session);
        }
        Dispatcher2.Run(action, null);
    }

    /// <summary>
    /// Works like OpenCommentUrl but opens the whole comment list, and its window also carries the
    /// comment commands.
    /// </summary>
    public void ShowCommentsDialog()
    {
        DiagnosticLogger.LogDebug(StringTable.Get(-1170369295) + GetSharedTitle(), null);
        EntityId projectId = GetProjectContext().ProjectId.Value;
        BrowserWindow window = new BrowserWindow();
        window.SetTitle(StringTable.Get(-1170368732));
        window.SetHorizontalScreenFraction(0.75);
        window.SetVerticalScreenFraction(0.75);
        window.SetCenterOnMainScreenEveryShow(true);
        string url = GetPageTitle() + StringTable.Get(-1170370032);
        window.SetInitialUrl(new Uri(url + StringTable.Get(-1170371284) + projectId.ToString() + StringTable.Get(-1170368717)).ToString());

        List<CommandModuleBase> remoteCommands = new List<CommandModuleBase>();
        WebViewSharedCommands sharedCommands = new WebViewSharedCommands() { WebViewSharedCommandsBehaviour = new ProgressReporter() };
        remoteCommands.Add(sharedCommands);
        remoteCommands.Add(new SessionCommands());
        remoteCommands.Add(commentCommands);
        window.SetCommands(remoteCommands);

        void action()
        {
            IClientSession session = GetPluginHost().RunCommands(window);
            // The page reloads through the new session's comment service before the session is
            // attached.
            GetPluginHost().GetService<CommentClientService>(session, clientService => clientService.ReloadPage());
            GetPluginHost().Attach(session);
        }
        Dispatcher2.Run(action, null);
    }

    /// <summary>
    /// The panel's own session is ignored; messages always go to the plugin host's default session.
    /// </summary>
    protected override void DispatchCommentMessage(string methodName, MessageRouter.MessageArgs message, int resourceId)
    {
        IClientSession session = GetPluginHost().GetDefaultSession();
        GetPluginHost().GetService<CommentClientService>(session, commentClientService => commentClientService.SendMessage(methodName, message, resourceId));
    }

    /// <summary>
    /// After a session update, if the viewer no longer offers comments, the panel closes itself and
    /// any active dialog.
    /// </summary>
    protected override void OnSessionUpdated(SelectionChangedEventArgs e)
    {
        base.OnSessionUpdated(e);
        if (!GetViewerPanel().HasFeature(CollabFeature.Comments, false))
        {
            OnUIFinishedClosing();
            ClosePanel();
            Dialogs.CloseActive();
        }
    }
}
