/*
 * Plugin that hosts an upload web view. GetConfiguration builds the view through a lazily made
 * EntryLoader, wiring in OnUpload and the command registry's Start. A validated upload is added to
 * the session via ThreadHelper.Send, which then stops the registry and closes the tool. OpenWindow
 * registers OnIdle on the view, and that handler passes itself to AddHandlerB before closing the
 * tool.
 */
using System;

internal sealed partial class SessionController : WebViewPluginBase
{
    private EntryLoader entryLoader;

    /// <summary>
    /// Created on first use and reused afterwards, so every call shares one loader bound to the
    /// session at that time.
    /// </summary>
    private EntryLoader GetEntryLoader()
    {
        if (entryLoader == null)
        {
            entryLoader = new EntryLoader(GetSession());
        }
        return entryLoader;
    }

    protected override PluginContext GetConfiguration()
    {
        PluginContext result;
        // The setting scope is disposed once the view options are built, even if building them
        // throws.
        using (MessageBoxService.GetService().GetSetting(MessageCatalog.MessageTemplate027))
        {
            RenderOptions options = GetEntryLoader().CreateWebView(new Action<UploadItem>(OnUpload), GetCommandRegistry().Start);
            result = default(PluginContext);
            result.Settings = options;
        }
        return result;
    }
    
    private void OnUpload(UploadItem item)
    {
        if (GetEntryLoader().HandleValidation(item))
        {
            ThreadHelper.Send(delegate()
            {
                try
                {
                    this.GetSession().AddChild(item);
                }
                catch (Exception ex)
                {
                    FileLogger.Error(StringTable.kjf(1874105995) + ((item != null) ? item.FileName : null) + StringTable.kjf(1874105945) + ex.Message, ex);
                    // A failed add is logged and returns early, so the session is not ended and
                    // the tool stays open.
                    return;
                }
                this.OnSessionEnding();
            }, null);
        }
    }
    
    protected override bool ShouldLoad()
    {
        return MessageBoxService.GetInfo().GetCredentials() != null;
    }
    
    protected override void OpenWindow()
    {
        ThreadHelper.Send(new Action(AttachIdleHandler), null);
    }
    
    protected override void OnSessionEnding()
    {
        this.GetCommandRegistry().Stop();
        this.CloseTool();
    }
    
    protected override void OnInitialized()
    {
    }
    
    protected override void OnMessage(string A_0, MessageNotifier.MessageKind A_1, int A_2)
    {
    }
    
    private void OnIdle(object sender, EventArgs e)
    {
        FileLogger.Debug(StringTable.kjf(1874105880), null);
        if (this.GetWebView() != null)
        {
            this.GetWebView().AddHandlerB(new EventHandler(this.OnIdle));
        }
        this.CloseTool();
    }
    
    private void AttachIdleHandler()
    {
        this.GetWebView().AddHandlerA(new EventHandler(this.OnIdle));
        FileLogger.Debug(StringTable.kjf(1874132928), null);
        this.GetCommandRegistry().RegisterContext(this.GetWebView());
    }
}
