/*
 * Abstract plugin base that wires the comments feature into the host: it assembles the RPC command
 * set for the startup page, decides whether the plugin may run, opens comment web views and relays
 * notifications to the web client. GetPluginStartupParameters must run before RegisterCommands and
 * ShowCommentsPage, because it creates the commentServiceCommands instance that both reuse.
 * Subclasses supply the page session and the comment creator. OnInitialized connects MessageBridge
 * so that notifications pass through OnNotification and ProcessRequest to a CommentClientService.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Calbedex.Plugins.Core.Comments;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.RPC.Commands;
using TalbeZa.Core.SharedCommands;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal abstract class CommentsFeature : PluginBase
{
    public Notifier MessageBridge;

    private CommentServiceCommands commentServiceCommands;

    /// <summary>
    /// A single static lock shared by every instance, so provider calls are serialized across all
    /// subclasses.
    /// </summary>
    private static readonly object lockObject = new object();

    /// <summary>
    /// Static and possibly null; in that case ReadLockedText returns null.
    /// </summary>
    public static Func<string> TextProvider;

    protected abstract IServerSession CreatePageState(ref List<ServiceCommandsBase> commands);

    protected abstract ICommentCreator CreateCommentServices();

    public override string GetDescription()
    {
        return GetHost().GetSiteTitle();
    }

    public static string ReadLockedText()
    {
        object obj = lockObject;
        bool lockTaken = false;
        try
        {
            Monitor.Enter(obj, ref lockTaken);
            return TextProvider?.Invoke();
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(obj);
            }
        }
    }

    protected sealed override CommitPayload GetPluginStartupParameters()
    {
        CommitPayload result = default(CommitPayload);
        List<ServiceCommandsBase> list = new List<ServiceCommandsBase>();
        // The subclass may add its own commands through the ref list; the shared web view, session
        // and comment commands are appended after them.
        IServerSession session = CreatePageState(ref list);
        WebViewSharedCommands webViewSharedCommands = new WebViewSharedCommands();
        webViewSharedCommands.WebViewSharedCommandsBehaviour = new WebViewBehaviour();
        list.Add(webViewSharedCommands);
        list.Add(new SessionCommands());
        ICommentCreator commentCreator = CreateCommentServices();
        // Kept in a field because RegisterCommands and ShowCommentsPage add this same instance
        // rather than a new one.
        commentServiceCommands = new CommentServiceCommands(commentCreator, this);
        list.Add(commentServiceCommands);
        result.Project = session;
        result.Rooms = list;
        return result;
    }

    public override void RegisterCommands(ref List<ServiceCommandsBase> listRPCCommands)
    {
        base.RegisterCommands(ref listRPCCommands);
        // Adds null if startup parameters have not been built yet.
        listRPCCommands.Add(commentServiceCommands);
    }

    public override bool CanExecute()
    {
        // A site project with a current project shows an information box whose button and callback
        // do nothing, then the plugin closes and reports false.
        if (GetHost().HasCurrentProject() && SessionManager.IsSiteProject())
        {
            string title = Localizer.Translate(StringResolver.Resolve(539597300));
            string message = Localizer.Translate(StringResolver.Resolve(539597280));
            MessageBoxButtonDefinition buttonDefinition = new MessageBoxButtonDefinition();
            buttonDefinition.ButtonKind = MessageBoxButtons2.OK;
            buttonDefinition.ButtonLabel = Localizer.Translate(StringResolver.Resolve(539597087));
            buttonDefinition.ClickAction = delegate
            {
            };
            StoreGateway.ShowMessage(title, message, MessageBoxButtons.Information, delegate
            {
            }, new MessageBoxButtonDefinition[] { buttonDefinition });
            Close();
            return false;
        }
        if (!GetHost().HasCurrentProject())
        {
            // Execution continues after this call, so the check below still closes the plugin and
            // returns false.
            SessionPlugin.ShowLicenseErrorAndShutdown(GetContext());
        }
        if (!GetHost().HasCurrentProject() || !CommentsInitializecheck())
        {
            Close();
            return false;
        }
        // Reached only when a project exists and the comments check passed, so this yields true.
        return GetHost().HasCurrentProject();
    }

    private bool CommentsInitializecheck()
    {
        // Project rights are applied only for sessions that are not newly created, and always
        // before the module access check.
        if (!SessionManager.IsNewlyCreated())
        {
            GetHost().ApplyProjectRights();
        }
        return InitializeComments();
    }

    private bool InitializeComments()
    {
        // Succeeds only when SessionManager reports that changes cannot be saved and access to the
        // Comments module is granted.
        return !SessionManager.CanSaveChanges() && SessionManager.CheckCadModuleAccess(CADModulesEnum.Comments, true);
    }

    protected sealed override void OnInitialized()
    {
        MessageBridge = new Notifier(OnNotification);
    }

    public void OpenCommentsWindow(LongKey commentKey)
    {
        LongKey projectKey = CurrentHost().GetCurrentProject().ProjectKey.Value;
        ViewSettings viewSettings = new ViewSettings();
        viewSettings.SetTitle(StringResolver.Resolve(539597075));
        viewSettings.SetOpacity(0.75);
        viewSettings.SetScale(0.75);
        viewSettings.SetEnabled(true);
        string baseUrl = GetDescription() + StringResolver.Resolve(539597057);
        // The Uri constructor below throws if this concatenation is not a valid absolute URI.
        string uri = baseUrl + StringResolver.Resolve(539594735) + projectKey.ToString() + StringResolver.Resolve(539597163) + commentKey.ToString();
        viewSettings.SetNotes(new Uri(uri).ToString());
        // Unlike ShowCommentsPage, this window gets no comment service commands.
        List<ServiceCommandsBase> list = new List<ServiceCommandsBase>();
        WebViewSharedCommands webViewSharedCommands = new WebViewSharedCommands();
        webViewSharedCommands.WebViewSharedCommandsBehaviour = new WebViewBehaviour();
        list.Add(webViewSharedCommands);
        list.Add(new SessionCommands());
        viewSettings.SetItems(list);
        // Registration is deferred through ActionRunner, so the session is added after this method
        // returns or later.
        ActionRunner.Run(delegate
        {
            IServerSession session = GetContext().RegisterCommands<ViewSettings>(viewSettings);
            GetContext().AddSession(session);
        }, null);
    }

    public void ShowCommentsPage()
    {
        Logger.Debug(StringResolver.Resolve(539597140) + ReadLockedText(), null);
        LongKey projectKey = CurrentHost().GetCurrentProject().ProjectKey.Value;
        ViewSettings viewSettings = new ViewSettings();
        viewSettings.SetTitle(StringResolver.Resolve(539596967));
        viewSettings.SetOpacity(0.75);
        viewSettings.SetScale(0.75);
        viewSettings.SetEnabled(true);
        string baseUrl = GetDescription() + StringResolver.Resolve(539597057);
        string uri = baseUrl + StringResolver.Resolve(539594735) + projectKey.ToString() + StringResolver.Resolve(539596950);
        viewSettings.SetNotes(new Uri(uri).ToString());
        List<ServiceCommandsBase> list = new List<ServiceCommandsBase>();
        WebViewSharedCommands webViewSharedCommands = new WebViewSharedCommands();
        webViewSharedCommands.WebViewSharedCommandsBehaviour = new WebViewBehaviour();
        list.Add(webViewSharedCommands);
        list.Add(new SessionCommands());
        list.Add(commentServiceCommands);
        viewSettings.SetItems(list);
        ActionRunner.Run(delegate
        {
            IServerSession session = GetContext().RegisterCommands<ViewSettings>(viewSettings);
            ISessionManager sessionManager = GetContext();
            // The client is told to reload before the session is added to the context.
            sessionManager.UseService<CommentClientService>(session, delegate (CommentClientService client)
            {
                client.ReloadPage();
            });
            GetContext().AddSession(session);
        }, null);
    }

    protected override void ProcessRequest(string module, Notifier.NotificationKind kind, int webViewID)
    {
        // Each notification uses a fresh session rather than one of the existing web view
        // sessions.
        IServerSession session = GetContext().CreateSession();
        GetContext().UseService<CommentClientService>(session, delegate (CommentClientService client)
        {
            client.SendMessage(module, kind, webViewID);
        });
    }

    protected override void SetApprovedModuleState(ExportEventArgs args)
    {
        base.SetApprovedModuleState(args);
        // When access is denied, the order is close, prepare and then show the dialog.
        if (!SessionManager.CheckCadModuleAccess(CADModulesEnum.Comments, false))
        {
            Close();
            OnPrepare();
            SessionManager.ShowAccessDeniedDialog();
        }
    }

    private void OnNotification(string module, Notifier.NotificationKind kind, int webViewID)
    {
        // Callback given to the Notifier in OnInitialized; it forwards straight to the overridable
        // ProcessRequest.
        ProcessRequest(module, kind, webViewID);
    }
}
