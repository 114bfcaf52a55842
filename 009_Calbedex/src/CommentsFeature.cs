/*
 * Runs a comments tool inside a web-view plugin. GetConfiguration assembles the pane's command
 * layers and keeps the CommentServiceCommands instance that AddCommands and ShowCommentPanel reuse
 * later. ShouldLoad decides whether the tool opens at all, from write access, project kind and
 * module access. ShowCommentDialog and ShowCommentPanel build a page URL from the session's
 * service URL and the current item id, then open it through the command registry via
 * ThreadHelper.Send. Messages received by the MessageNotifier created in OnInitialized are
 * forwarded to the page's CommentClientService.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments;
using Calbedex.Plugins.Core.RPC.Commands;
using TalbeZa.Core.SharedCommands;

internal abstract class CommentsFeature : WebViewPluginBase
{
    /// <summary>
    /// Shared by all instances, because ServiceKeyProvider is static.
    /// </summary>
    private static readonly object keyLock = new object();

    public MessageNotifier Connection;
    private CommentServiceCommands commentCommands;
    public static Func<string> ServiceKeyProvider;

    protected abstract IPluginContext CreateCommands(ref List<PluginCommands> commands);

    protected abstract ILocationPicker CreateCommentService();

    public override string GetSessionId()
    {
        return GetSession().GetPanel().GetServiceUrl();
    }

    /// <summary>
    /// Returns null when no provider has been assigned; otherwise it returns whatever the provider
    /// yields, invoked under the lock.
    /// </summary>
    public static string ResolveKey()
    {
        lock (keyLock)
        {
            return ServiceKeyProvider?.Invoke();
        }
    }

    /// <summary>
    /// Layer order is the subclass's commands first, then shared, session and comment commands.
    /// Subclasses receive the list by ref and may add to it before the shared layers are appended.
    /// </summary>
    protected sealed override PluginContext GetConfiguration()
    {
        List<PluginCommands> commands = new List<PluginCommands>();
        IPluginContext context = CreateCommands(ref commands);

        WebViewSharedCommands sharedCommands = new WebViewSharedCommands();
        // The pane's page closes the pane (the tool's end, on the UI thread).
        sharedCommands.WebViewSharedCommandsBehaviour = new ResizeBehaviour { CloseWindow = () => ThreadHelper.Send(OnSessionEnding, null) };
        commands.Add(sharedCommands);
        commands.Add(new SessionCommands());

        ILocationPicker picker = CreateCommentService();
        // Stored because AddCommands and ShowCommentPanel add this same instance. Until this
        // method runs, the field holds null.
        commentCommands = new CommentServiceCommands(picker, this);
        commands.Add(commentCommands);

        PluginContext configuration = default(PluginContext);
        configuration.Context = context;
        configuration.Commands = commands;
        return configuration;
    }

    public override void AddCommands(ref List<PluginCommands> commands)
    {
        base.AddCommands(ref commands);
        commands.Add(commentCommands);
    }

    protected override bool ShouldLoad()
    {
        IViewHost host = GetSession();
        ArgumentGuard.RequireNotNull(host, StringTable.kjf(1874121383), StringTable.kjf(1874121298));

        // A writable facility project is rejected with a warning that has a single OK button,
        // whose callback does nothing. The tool is then closed and loading stops.
        if (host.CanWrite() && StoreProvider.IsFacilityProject())
        {
            string title = MessageCatalog.MessageTemplate103.Render();
            string message = MessageCatalog.MessageTemplate104.Render();

            TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxCommandData button =
                new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxCommandData
                {
                    ButtonType = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonType.Ok,
                    Text = MessageCatalog.MessageTemplate001.Render(),
                    Callback = () => { }
                };

            MessageBoxService.ShowMessage(
                title,
                message,
                TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxIconType2.Warning,
                () => { },
                new[] { button });
            CloseTool();
            return false;
        }

        // Reaching here means the project is not a writable facility project. A read-only host or
        // missing access closes the tool.
        if (!host.CanWrite() || !EnsureAccess())
        {
            CloseTool();
            return false;
        }

        // Both earlier checks passed, so CanWrite is true here and the method returns true.
        return host.CanWrite();
    }

    private bool EnsureAccess()
    {
        // The session is shown first when modules are not loaded yet, and only then is access
        // checked.
        if (!StoreProvider.AreModulesLoaded())
        {
            GetSession().Show();
        }

        return HasCommentsAccess();
    }

    private bool HasCommentsAccess()
    {
        return !StoreProvider.IsProjectBlocked() && StoreProvider.HasModule(PluginFeature.Comments, true);
    }

    protected sealed override void OnInitialized()
    {
        Connection = new MessageNotifier(new Action<string, MessageNotifier.MessageKind, int>(OnMessage));
    }

    /// <summary>
    /// Uses the current item's key, so GetItemState().Key must have a value. The URL is session
    /// URL, fixed segments, item id, a separator, then the comment id.
    /// </summary>
    public void ShowCommentDialog(Identifier2 commentId)
    {
        Identifier2 itemId = GetItemState().Key.Value;

        RenderOptions options = new RenderOptions();
        options.SetName(StringTable.kjf(1874121322));
        options.SetRotation(0.75);
        options.SetScale(0.75);
        options.SetIsEnabled(true);

        string baseUrl = GetSessionId() + StringTable.kjf(1874121952);
        // Building a Uri throws UriFormatException if the concatenated string is not a valid
        // absolute URI.
        options.SetDescription(new Uri(
            baseUrl
            + StringTable.kjf(1874119644)
            + itemId.ToString()
            + StringTable.kjf(1874121240)
            + commentId.ToString()).ToString());

        List<PluginCommands> commands = new List<PluginCommands>();
        // The dialog's close action is the registry's Start method, bound when this line runs.
        // Unlike the panel, the dialog gets no comment service layer.
        commands.Add(new WebViewSharedCommands { WebViewSharedCommandsBehaviour = new ResizeBehaviour { CloseWindow = GetCommandRegistry().Start } });
        commands.Add(new SessionCommands());
        options.SetLayers(commands);

        ThreadHelper.Send(() =>
        {
            IPluginContext context = GetCommandRegistry().RunCommands<RenderOptions>(options);
            GetCommandRegistry().RegisterContext(context);
        }, null);
    }

    public void ShowCommentPanel()
    {
        // Logs only whether a service key is available, as a boolean, never the key itself.
        FileLogger.Debug(StringTable.kjf(1874121217) + (ResolveKey() != null), null);

        Identifier2 itemId = GetItemState().Key.Value;

        RenderOptions options = new RenderOptions();
        options.SetName(StringTable.kjf(1874121172));
        options.SetRotation(0.75);
        options.SetScale(0.75);
        options.SetIsEnabled(true);

        string baseUrl = GetSessionId() + StringTable.kjf(1874121952);
        options.SetDescription(new Uri(
            baseUrl
            + StringTable.kjf(1874119644)
            + itemId.ToString()
            + StringTable.kjf(1874121155)).ToString());

        List<PluginCommands> commands = new List<PluginCommands>();
        commands.Add(new WebViewSharedCommands { WebViewSharedCommandsBehaviour = new ResizeBehaviour { CloseWindow = GetCommandRegistry().Start } });
        commands.Add(new SessionCommands());
        commands.Add(commentCommands);
        options.SetLayers(commands);

        ThreadHelper.Send(() =>
        {
            IPluginContext context = GetCommandRegistry().RunCommands<RenderOptions>(options);
            // The panel page is reloaded before its context is registered.
            GetCommandRegistry().UseService<CommentClientService>(context, service => service.ReloadPage());
            GetCommandRegistry().RegisterContext(context);
        }, null);
    }

    protected override void OnMessage(string message, MessageNotifier.MessageKind kind, int code)
    {
        IPluginContext context = GetCommandRegistry().CreateContext();
        // Each message creates a fresh context and is passed with its kind and code to the comment
        // client service.
        GetCommandRegistry().UseService<CommentClientService>(context, service => service.SendMessage(message, kind, code));
    }

    protected override void OnNavigating(ActivationArgs args)
    {
        base.OnNavigating(args);
        // Losing Comments access while navigating closes the tool, ends the session, then shows
        // the initial message.
        if (!GetSession().CheckAccess(PluginFeature.Comments, false))
        {
            CloseTool();
            OnSessionEnding();
            MessageBoxService.ShowInitialMessage();
        }
    }
}
