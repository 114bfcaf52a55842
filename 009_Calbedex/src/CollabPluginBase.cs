using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.RPC.Commands;
using TalbeZa.Core.SharedCommands;

public abstract partial class CollabPluginBase : WebViewPluginBase
{
    private MessageNotifier messageHandler;

    protected abstract IPluginContext CreateSessionState();

    protected abstract void AddOwnCommands(ref List<PluginCommands> commands);

    public MessageNotifier GetMessageHandler()
    {
        return messageHandler;
    }

    private void SetMessageHandler(MessageNotifier handler)
    {
        messageHandler = handler;
    }

    /// <summary>
    /// Sealed so subclasses contribute only through AddOwnCommands and CreateSessionState. Their
    /// commands go in first, and the shared and session commands are always appended after them.
    /// </summary>
    protected sealed override PluginContext GetConfiguration()
    {
        PluginContext configuration = default(PluginContext);
        List<PluginCommands> commands = new List<PluginCommands>();
        // AddOwnCommands runs before CreateSessionState, so command constructors must not depend on
        // the session context.
        AddOwnCommands(ref commands);
        IPluginContext context = CreateSessionState();
        WebViewSharedCommands sharedCommands = new WebViewSharedCommands();
        sharedCommands.WebViewSharedCommandsBehaviour = new ResizeBehaviour { CloseWindow = GetCommandRegistry().Start };
        commands.Add(sharedCommands);
        commands.Add(new SessionCommands());
        configuration.Commands = commands;
        configuration.Context = context;
        return configuration;
    }

    public bool IsAvailable()
    {
        return true;
    }

    public void RunInitialization()
    {
        OnSessionEnding();
    }

    /// <summary>
    /// Either refusal returns false without consulting the base check. For a session with no
    /// project the warning offers one primary button whose callback does nothing.
    /// </summary>
    protected override bool ShouldLoad()
    {
        if (!IsAvailable())
        {
            FileLogger.Info(StringTable.Get(1874123974), null);
            return false;
        }

        if (!GetSession().GetState().HasSource())
        {
            MessageBoxCommands.MessageBoxCommandData closeButton = new MessageBoxCommands.MessageBoxCommandData();
            closeButton.ButtonType = MessageBoxCommands.MessageBoxButtonType.Primary;
            closeButton.Text = MessageCatalog.MessageTemplate001.Render();
            closeButton.Callback = () => { };
            MessageBoxService.ShowMessage(
                StringTable.Get(1874123953),
                StringTable.Get(1874123867),
                MessageBoxCommands.MessageBoxIconType2.Warning,
                () => { },
                new MessageBoxCommands.MessageBoxCommandData[] { closeButton });
            return false;
        }

        return base.ShouldLoad();
    }

    protected override void OnInitialized()
    {
        // Notifications pass through HandleNotification to the virtual OnMessage, so
        // overrides in subclasses receive them.
        SetMessageHandler(new MessageNotifier(HandleNotification));
    }

    /// <summary>
    /// Messages are dropped silently while either the command registry or the web view is null.
    /// </summary>
    protected override void OnMessage(string messageName, MessageNotifier.MessageKind messageKind, int messageId)
    {
        if (GetCommandRegistry() != null)
        {
            if (GetWebView() != null)
            {
                // The web view itself serves as the context for the client service call.
                InvokeCollabClientFor(client => client.SendMessage(messageName, messageKind, messageId), GetWebView());
            }
        }
    }

    protected void InvokeCollabClient(Action<CollabClientService> action)
    {
        GetCommandRegistry().UseService<CollabClientService>(GetWebView(), action);
    }

    protected void InvokeCollabClientFor(Action<CollabClientService> action, IPluginContext context)
    {
        GetCommandRegistry().UseService<CollabClientService>(context, action);
    }

    private void HandleNotification(string messageName, MessageNotifier.MessageKind messageKind, int messageId)
    {
        OnMessage(messageName, messageKind, messageId);
    }
}
