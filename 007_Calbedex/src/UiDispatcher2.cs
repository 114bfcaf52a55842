/*
 * Runs actions on one background STA thread that owns a WPF Dispatcher. The thread and dispatcher
 * are static, so all instances share them. The first subscribe or unsubscribe call starts the
 * thread. SubscribeCommand runs its action synchronously, while UnsubscribeCommand only queues it.
 * UnsubscribeAll shuts the dispatcher down and clears both fields, so a later call starts a fresh
 * thread.
 */
using System;
using System.Threading;
using System.Windows.Threading;

internal sealed class UiDispatcher2 : ISubscriptionHub
{
	private static Thread dispatcherThread;

	private static Dispatcher dispatcher;

	private static void StartDispatcherThread()
	{
		ManualResetEventSlim readySignal = new ManualResetEventSlim();
		dispatcherThread = new Thread(() =>
		{
			dispatcher = Dispatcher.CurrentDispatcher;
			readySignal.Set();
			try
			{
				Dispatcher.Run();
			}
			catch (Exception ex)
			{
				Logger.LogError(ResourceStringLoader.LookupString(1372566242), ex);
			}
		});
		dispatcherThread.SetApartmentState(ApartmentState.STA);
		dispatcherThread.IsBackground = true;
		dispatcherThread.Start();
		// Waits at most one second for the thread to publish its dispatcher. If the dispatcher is
		// not set by then, this call finds it null and logs a warning instead of running the
		// action.
		readySignal.Wait(TimeSpan.FromSeconds(1.0));
	}

	public void SubscribeCommand(string name, Action action)
	{
		if (dispatcherThread == null)
		{
			StartDispatcherThread();
		}
		if (dispatcher != null && !dispatcher.HasShutdownStarted && !dispatcher.HasShutdownFinished)
		{
			Logger.LogInfo(ResourceStringLoader.LookupString(1372566050) + name + ResourceStringLoader.LookupString(1372566043), null);
			// Invoke blocks the caller until the action has run on the dispatcher thread.
			dispatcher.Invoke(DispatcherPriority.Normal, action);
		}
		else
		{
			Logger.LogWarning(ResourceStringLoader.LookupString(1372567028), null);
		}
	}

	public void UnsubscribeCommand(string name, Action action)
	{
		if (dispatcherThread == null)
		{
			StartDispatcherThread();
		}
		if (dispatcher != null && !dispatcher.HasShutdownStarted && !dispatcher.HasShutdownFinished)
		{
			Logger.LogInfo(ResourceStringLoader.LookupString(1372566932) + name + ResourceStringLoader.LookupString(1372566043), null);
			// BeginInvoke only queues the action and returns at once.
			dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
		}
		else
		{
			Logger.LogWarning(ResourceStringLoader.LookupString(1372566903) + name + ResourceStringLoader.LookupString(1372566874), null);
		}
	}

	private static void ShutdownDispatcher()
	{
		try
		{
			if (dispatcher != null && !dispatcher.HasShutdownStarted)
			{
				dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
			}
			dispatcher = null;
		}
		catch
		{
		}
		try
		{
			// Waits up to half a second for the thread to end. As a background thread, it does not
			// keep the process alive.
			dispatcherThread?.Join(TimeSpan.FromSeconds(0.5));
			dispatcherThread = null;
		}
		catch
		{
		}
	}

	public void UnsubscribeAll()
	{
		ShutdownDispatcher();
	}
}
