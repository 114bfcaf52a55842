/*
 * Hosts the comments feature as a plugin: GetConfig builds the command modules for the main
 * session, CanRun decides at startup whether the plugin may run based on session state, the
 * edition and feature flags, and the two Open methods launch web-view windows whose addresses are
 * built from the service base address and project id. The CommentServiceCommands instance created
 * in GetConfig is shared: AddCommands appends it again and the thread window reuses it.
 * Notifications raised through CommentBridge are relayed to the comment client service of the
 * factory's current session.
 */
using TalbeZa.Core.SharedCommands;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;
using Calbedex.Plugins.Core.Comments;
using Calbedex.Plugins.Core.RPC.Commands;
using System;
using System.Collections.Generic;

internal abstract class CommentsPluginBase : PluginBase
{
    /// <summary>
    /// Created in BeforeCreateInstances; every message it raises goes through ForwardNotification
    /// to OnNotification.
    /// </summary>
    public MessageNotifier CommentBridge;

    /// <summary>
    /// Set only by GetConfig and then reused by AddCommands and OpenCommentThread, so it stays null
    /// until GetConfig has run.
    /// </summary>
    private CommentServiceCommands _commentServiceCommands;

    /// <summary>
    /// Static, so every instance shares it; when unset, ReadCurrentPageId returns null.
    /// </summary>
    public static Func<string> PageIdProvider;

    private static readonly object InitializationLock = new object();

    /// <summary>
    /// Subclasses return the request-root session and may put their own modules into the list
    /// before the shared ones are appended.
    /// </summary>
    protected abstract IClientSession CreateRequestRoot(ref List<CommandModule> commands);

    protected abstract IBoxCommentComposer CreateCommentComposer();

    public override string GetTitle()
    {
        // The session's service base address serves both as the title and as the prefix of every
        // comment page address built below.
        return GetSession().GetServiceAddress().GetBaseAddress();
    }

    public static string ReadCurrentPageId()
    {
        lock (InitializationLock)
        {
            // Null when no provider is assigned; the provider itself runs while the lock is held.
            return PageIdProvider?.Invoke();
        }
    }

    protected sealed override CommandBinding GetConfig()
    {
        CommandBinding setup = default(CommandBinding);
        List<CommandModule> commands = new List<CommandModule>();

        // The subclass gets the empty list first, so its modules come before the web-view, session
        // and comment modules added after it.
        IClientSession requestRoot = CreateRequestRoot(ref commands);

        WebViewSharedCommands sharedCommands = new WebViewSharedCommands();
        sharedCommands.WebViewSharedCommandsBehaviour = new WebProgressService();
        commands.Add(sharedCommands);

        commands.Add(new SessionCommands());

        IBoxCommentComposer composer = CreateCommentComposer();

        // Kept in the field so that AddCommands and OpenCommentThread can append this same
        // instance.
        _commentServiceCommands = new CommentServiceCommands(composer, this);
        commands.Add(_commentServiceCommands);

        setup.Session = requestRoot;
        setup.Modules = commands;
        return setup;
    }

    public override void AddCommands(ref List<CommandModule> commands)
    {
        // GetConfig must have run before this, since it creates the module appended after the base
        // modules.
        base.AddCommands(ref commands);

        // Put a CommentServiceCommands as very last command
        commands.Add(_commentServiceCommands);
    }

    protected override bool CanRun()
    {
        string message = default;
        IDocumentView session = GetSession();
        // Throws when there is no session, before any flag is checked.
        ArgumentGuards.ThrowIfNull(session, ResourceStringLoader.LookupString(1372529803), ResourceStringLoader.LookupString(1372529790));

        if(session.CanRun())
        {
            // In the B2B variant the plugin refuses to start: it shows a not-supported dialog with
            // one button whose callback does nothing, closes itself and returns false.
            if(FeatureFlags.IsB2BVariant())
            {
                string title = MessageFactory.NotSupportedTitle.GetText();
                message = MessageFactory.NotSupportedMessage.GetText();

                MessageBoxButton2 okButton = new MessageBoxButton2()
                {
                    Type = ButtonType.Default,
                    Text = MessageFactory.Current2.GetText(),
                    Callback = () => { },
                };

                DialogServiceProxy.ShowMessage(title, message, MessageBoxButtons.Custom, () => { }, new MessageBoxButton2[] { okButton });
                Close2();

                return false;
            }
        }

        // The sub-check runs only when the session can run, because || short-circuits; any false
        // result closes the plugin.
        if(!session.CanRun() || !CanRun_SubFunction())
        {
            Close2();
            return false;
        }

        return session.CanRun(); // Always true we passed the first if clause
    }

    private bool CanRun_SubFunction()
    {
        // Unless the flag says to skip it, the session's right-click command is issued as a side
        // effect before the comments checks.
        if(!FeatureFlags.SkipRightClickCommand())
        {
            GetSession().RightClickCommand();
        }

        return ShouldRun_CommentsSpecificFeatures();
    }

    private bool ShouldRun_CommentsSpecificFeatures()
    {
        // Both must hold: comments are not disabled and the Comments module passes UseFeature,
        // which is called with true as its second argument.
        return !FeatureFlags.IsCommentsDisabled() && FeatureFlags.UseFeature(ModuleKind.Comments, true);
    }

    protected sealed override void BeforeCreateInstances()
    {
        CommentBridge = new MessageNotifier(ForwardNotification);
    }

    public void OpenCommentPage(EntityId entityId)
    {
        EntityId projectId = GetProjectContext().ProjectId.Value;

        WebViewOptions request = new WebViewOptions();
        request.SetTitle(ResourceStringLoader.LookupString(1372529734));
        // Both position values are 0.75, the same values OpenCommentThread uses.
        request.SetPositionY(0.75);
        request.SetPositionX(0.75);
        request.SetIsResizable(true);

        string baseUrl = GetTitle() + ResourceStringLoader.LookupString(1372529356);
        // The address is the base address, a resource segment, the project id, another resource
        // segment and the entity id; new Uri throws UriFormatException if the result is not a
        // valid absolute address.
        string webAddress = baseUrl
            + ResourceStringLoader.LookupString(1372536304)
            + projectId.ToString()
            + ResourceStringLoader.LookupString(1372529716)
            + entityId.ToString();
        request.SetUrl(new Uri(webAddress).ToString());

        // This window gets only the web-view and session modules, without the comment service
        // module that the thread window adds.
        List<CommandModule> commands = new List<CommandModule>();
        WebViewSharedCommands sharedCommands = new WebViewSharedCommands() { WebViewSharedCommandsBehaviour = new WebProgressService() };
        commands.Add(sharedCommands);
        commands.Add(new SessionCommands());
        request.SetCommands(commands);

        // Creating and showing the window both run through the UI dispatcher.
        UiDispatcher.Invoke(() =>
        {
            IClientSession pageSession = GetFactory().SendCommands<WebViewOptions>(request);
            GetFactory().Show(pageSession);
        }, null);
    }

    public void OpenCommentThread()
    {
        // A null page id adds nothing to the log text, because string concatenation treats null as
        // empty.
        Logger.LogDebug(ResourceStringLoader.LookupString(1372529709) + ReadCurrentPageId(), null);

        EntityId projectId = GetProjectContext().ProjectId.Value;

        WebViewOptions request = new WebViewOptions();
        request.SetTitle(ResourceStringLoader.LookupString(1372530680));
        request.SetPositionY(0.75);
        request.SetPositionX(0.75);
        request.SetIsResizable(true);

        string baseUrl = GetTitle() + ResourceStringLoader.LookupString(1372529356);
        request.SetUrl(new Uri(baseUrl + ResourceStringLoader.LookupString(1372536304) + projectId.ToString() + ResourceStringLoader.LookupString(1372530671)).ToString());

        List<CommandModule> commands = new List<CommandModule>();
        WebViewSharedCommands sharedCommands = new WebViewSharedCommands() { WebViewSharedCommandsBehaviour = new WebProgressService() };
        commands.Add(sharedCommands);
        commands.Add(new SessionCommands());
        // Adds the shared instance that GetConfig created.
        commands.Add(_commentServiceCommands);
        request.SetCommands(commands);

        UiDispatcher.Invoke(() =>
        {
            IClientSession pageSession = GetFactory().SendCommands<WebViewOptions>(request);
            // The comment client service of the new session is asked to reload the page before the
            // window is shown.
            GetFactory().Fetch<CommentClientService>(pageSession, (uploadService) =>
            {
                uploadService.ReloadPage();
            });
            GetFactory().Show(pageSession);
        }, null);
    }

    protected override void OnNotification(string message, MessageNotifier.NotificationLevel payload, int index)
    {
        // Targets the factory's current session and passes message, level and index on unchanged.
        IClientSession session = GetFactory().GetSession();
        GetFactory().Fetch<CommentClientService>(session, (uploadService) =>
        {
            uploadService.SendMessage(message, payload, index);
        });
    }

    protected override void OnSessionEvent(OperationEventArgs e)
    {
        base.OnSessionEvent(e);

        // When the comments module is disabled for the session, the plugin closes, runs its
        // pre-close hook and shows an error; here the second argument is false, while the startup
        // check passes true.
        if (!GetSession().IsModuleEnabled(ModuleKind.Comments, false))
        {
            Close2();
            OnBeforeClose();
            DialogServiceProxy.ShowErrorMessage();
        }
    }

    /// <summary>
    /// The call goes through the virtual OnNotification, so subclass overrides receive the bridged
    /// messages.
    /// </summary>
    private void ForwardNotification(string message, MessageNotifier.NotificationLevel payload, int index)
    {
        OnNotification(message, payload, index);
    }
}
