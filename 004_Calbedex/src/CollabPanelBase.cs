/*
 * Base for a panel whose web view works with the collaboration service. Subclasses supply their
 * own commands and client session, and CreateBundle combines them with the shared web-view and
 * session commands. SetupMessageBridge creates a MessageRouter that sends each message through
 * OnMessage to DispatchCommentMessage, which passes it to CollabClientService for the current
 * session. Activation is refused while the viewer selection is empty.
 */
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.RPC.Commands;
using TalbeZa.Core.SharedCommands;
using System;
using System.Collections.Generic;

public abstract class CollabPanelBase : IServiceHost
{
    private MessageRouter messageBridge;

    protected abstract IClientSession GetCollabState();
    protected abstract void AddCollabCommands(ref List<CommandModuleBase> commands);

    public MessageRouter GetMessageBridge()
    {
        return messageBridge;
    }

    private void SetMessageBridge(MessageRouter e) { messageBridge = e; }

    /// <summary>
    /// Subclass commands go in first and the shared web-view and session commands are appended
    /// after them, so the child list always ends with those two; the session from GetCollabState
    /// becomes the bundle's element.
    /// </summary>
    protected sealed override ElementBundle CreateBundle()
    {
        ElementBundle bundle = default(ElementBundle);
        List<CommandModuleBase> remoteCommands = new List<CommandModuleBase>();
        AddCollabCommands(ref remoteCommands);
        IClientSession session = GetCollabState();

        WebViewSharedCommands sharedCommands = new WebViewSharedCommands();
        sharedCommands.WebViewSharedCommandsBehaviour = new ProgressReporter();
        remoteCommands.Add(sharedCommands);
        remoteCommands.Add(new SessionCommands());

        bundle.Children = remoteCommands;
        bundle.Element = session;
        return bundle;
    }

    public bool IsAllowed()
    {
        return true;
    }

    public void Dismiss()
    {
        ClosePanel();
    }

    /// <summary>
    /// When the viewer selection is empty, shows a warning dialog with a single OK button and
    /// refuses activation; otherwise the base class decides.
    /// </summary>
    protected override bool CanActivate()
    {
        if (!IsAllowed())
        {
            DiagnosticLogger.LogInfo(StringTable.Get(-1170367946), null);
            return false;
        }
        if (GetViewerPanel().GetSelection().IsEmpty())
        {
            MessageBoxCommands.MessageBoxRequest arg = new MessageBoxCommands.MessageBoxRequest
            {
                Kind = MessageBoxCommands.MessageBoxKind.Ok,
                Text = ErrorFactory.ErrorMessage001.GetMessage(),
                OnClick = () => { }
            };
            Dialogs.ShowMessage(StringTable.Get(-1170367935), StringTable.Get(-1170367829), MessageBoxCommands.MessageBoxStyle.Warning, () => { }, new MessageBoxCommands.MessageBoxRequest[] { arg });
            return false;
        }
        return base.CanActivate();
    }

    protected override void SetupMessageBridge()
    {
        SetMessageBridge(new MessageRouter(OnMessage));
    }

    /// <summary>
    /// The message is dropped without notice when there is no plugin host or no session, because
    /// the service lookup needs both.
    /// </summary>
    protected override void DispatchCommentMessage(string methodName, MessageRouter.MessageArgs message, int resourceId)
    {
        if (GetPluginHost() != null && GetSession() != null)
        {
            InvokeCollabService(collabClientService => collabClientService.SendMessage(methodName, message, resourceId), GetSession());
        }
    }

    /// <summary>
    /// Does the same lookup as InvokeCollabService, but always against the panel's current session
    /// rather than a given one.
    /// </summary>
    protected void SendToCollabService(Action<CollabClientService> action)
    {
        GetPluginHost().GetService<CollabClientService>(GetSession(), action);
    }

    protected void InvokeCollabService(Action<CollabClientService> action, IClientSession session)
    {
        GetPluginHost().GetService<CollabClientService>(session, action);
    }

    private void OnMessage(string methodName, MessageRouter.MessageArgs message, int resourceId)
    {
        DispatchCommentMessage(methodName, message, resourceId);
    }
}
