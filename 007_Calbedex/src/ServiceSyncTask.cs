/*
 * Plugin task that shows a product picker web view and, once a selection is accepted, hands the
 * product to the session on the UI thread and then closes. Closing also happens when the view
 * itself is closed. A failed hand-off is only logged and leaves the task open. Starting requires
 * credentials from the service info.
 */
using System;

internal sealed class ServiceSyncTask : PluginBase
{
    private ProductPickerService productPicker;

    private ProductPickerService GetProductPicker()
    {
        // Created on first use and then shared by GetConfig and OnProductSelected, so both work
        // with the same picker.
        if (productPicker == null)
        {
            productPicker = new ProductPickerService(GetSession());
        }
        return productPicker;
    }

    protected override CommandBinding GetConfig()
    {
        CommandBinding result;
        using (DialogServiceProxy.GetService().GetOrOpenDocument(MessageFactory.tdz))
        {
            WebViewOptions webView = GetProductPicker().CreateWebView(OnProductSelected);
            result = default(CommandBinding);
            result.hxb = webView;
        }
        return result;
    }

    private void OnProductSelected(AccessItem item)
    {
        ActionRunner runner = new ActionRunner();
        runner.owner = this;
        runner.item = item;
        // A false from HandleSelection drops the selection without touching the session.
        if (!GetProductPicker().HandleSelection(runner.item))
        {
            return;
        }
        UiDispatcher.Invoke(runner.Run, null);
    }

    protected override bool CanStart()
    {
        return DialogServiceProxy.GetServiceInfo().GetCredentials() != null;
    }

    protected override void CreateAppWindow()
    {
        UiDispatcher.Invoke(delegate
        {
            IClientSession session = GetView();
            session.AddClosedHandler(OnViewClosed);
            Logger.LogDebug(ResourceStringLoader.LookupString(1372522988), null);
            GetFactory().Attach(GetView());
        }, null);
    }

    protected override void OnBeforeClose()
    {
        GetFactory().Start();
        Close2();
    }

    protected override void ModeInitCompleted()
    {
    }

    protected override void OnNotification(string message, MessageNotifier.NotificationLevel level, int code)
    {
    }

    private void OnViewClosed(object sender, EventArgs args)
    {
        Logger.LogDebug(ResourceStringLoader.LookupString(1372545084), null);
        // Unhooks the handler only while a view still exists, then closes either way.
        if (GetView() != null)
        {
            GetView().RemoveClosedHandler(OnViewClosed);
        }
        Close2();
    }

    private sealed class ActionRunner
    {
        public ServiceSyncTask owner;

        public AccessItem item;

        internal void Run()
        {
            try
            {
                owner.GetSession().__n250c1d91bff07c7ef3d58cac(item);
            }
            catch (Exception ex)
            {
                // Logs the item's uyg value (empty when item is null) with the exception message.
                // It returns without OnBeforeClose, so the task stays open.
                Logger.LogError(string.Concat(ResourceStringLoader.LookupString(1372545199), item?.uyg, ResourceStringLoader.LookupString(1372545149), ex.Message), ex);
                return;
            }
            owner.OnBeforeClose();
        }
    }
}
