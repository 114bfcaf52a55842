/*
 * Creates, navigates and closes a NativeWindow that wraps the handle from GetCommandRegistry().
 * Navigation and closing both run through Dispatcher2.Send.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;

public sealed class WindowPresenter : CollabLinkService
{
	private NativeWindow? window;

	private readonly Func<IDeliveryConfig, IViewerPanel, IAccountService> clientFactory;

	private readonly IDeliveryConfig config;

	public WindowPresenter(IDeliveryConfig uiApp, Func<IDeliveryConfig, IViewerPanel, IAccountService> handlerFactory)
	{
		config = uiApp;
		clientFactory = handlerFactory;
	}

	protected override IClientSession GetCollabState()
	{
		// A new client is created from the factory on every call and stored in the inherited
		// linkedFileClient.
		linkedFileClient = clientFactory(config, GetSession());
		nint hWnd = GetCommandRegistry().GetHandle();
		window = new NativeWindow(hWnd);
		window.Closing += new CancelEventHandler(OnWindowClosing);
		return window;
	}

	private void OnWindowClosing(object? uvt, CancelEventArgs duz)
	{
		if (window != null)
		{
			// The handler is removed before Close2, so a later Closing event does not call it
			// again.
			window.Closing -= new CancelEventHandler(OnWindowClosing);
		}
		Close2();
	}

	protected override void CreateAppWindow()
	{
		long? value = GetItemState()?.umu;
		// This fails when there is no item state or its umu is missing.
		if (!value.HasValue)
		{
			throw new ArgumentNullException(StringTable.qlt(-1170438508));
		}
		long viewId = value.Value;
		Dispatcher2.Send(delegate
		{
			if (window != null)
			{
				string url = GetTitle() + StringTable.qlt(-1170370032);
				window.NavigateToRoute(url, StringTable.qlt(-1170438476), viewId.ToString());
				GetCommandRegistry().Attach(window);
			}
		}, null);
	}

	protected override void ReleaseWindow()
	{
		Dispatcher2.Send(CloseWindow, null);
	}

	private void CloseWindow()
	{
		window?.Close();
		// After this, the navigation delegate in CreateAppWindow does nothing until GetCollabState
		// creates a new window.
		window = null;
	}
}
