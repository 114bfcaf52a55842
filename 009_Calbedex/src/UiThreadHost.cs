/*
 * Runs actions on one shared STA background thread with its own dispatcher. The thread is started
 * lazily by either enqueue method. The thread and the dispatcher are static, so every instance
 * shares them, and Flush shuts them down while a later enqueue starts a new thread.
 */
using System;
using System.Threading;
using System.Windows.Threading;

internal sealed class UiThreadHost : IActionQueue
{
	private static Thread thread;
	private static Dispatcher dispatcher;

	private static void StartThread()
	{
		// The new thread sets the event once it has captured its dispatcher, so the caller knows
		// the dispatcher can be used.
		ManualResetEventSlim ready = new ManualResetEventSlim();
		thread = new Thread(() =>
		{
			dispatcher = Dispatcher.CurrentDispatcher;
			ready.Set();
			try
			{
				Dispatcher.Run();
			}
			catch (Exception ex)
			{
				FileLogger.Error(StringTable.kjf(1874085090), ex);
			}
		});
		thread.SetApartmentState(ApartmentState.STA);
		thread.IsBackground = true;
		thread.Start();
		// The wait is limited to one second. If it times out, the dispatcher may still be null,
		// and the action is then logged as skipped and dropped.
		ready.Wait(TimeSpan.FromSeconds(1d));
	}

	public void Enqueue(string name, Action action)
	{
		if (thread == null)
		{
			StartThread();
		}
		if (dispatcher != null && !dispatcher.HasShutdownStarted && !dispatcher.HasShutdownFinished)
		{
			FileLogger.Info(StringTable.kjf(1874084898) + name + StringTable.kjf(1874084811), null);
			// Invoke blocks the caller until the action has finished, and exceptions thrown by the
			// action come back to the caller.
			dispatcher.Invoke(DispatcherPriority.Normal, action);
			return;
		}
		FileLogger.Warn(StringTable.kjf(1874084844), null);
	}

	public void EnqueueOnce(string name, Action action)
	{
		if (thread == null)
		{
			StartThread();
		}
		if (dispatcher != null && !dispatcher.HasShutdownStarted && !dispatcher.HasShutdownFinished)
		{
			FileLogger.Info(StringTable.kjf(1874084684) + name + StringTable.kjf(1874084811), null);
			// BeginInvoke queues the action and returns at once. Exceptions from the action arise
			// on the host thread.
			dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
			return;
		}
		FileLogger.Warn(StringTable.kjf(1874084719), null);
	}

	private static void Shutdown()
	{
		try
		{
			if (dispatcher != null && !dispatcher.HasShutdownStarted)
			{
				// Asks the dispatcher to stop its loop, then clears the reference so that a later
				// enqueue starts over.
				dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
			}
			dispatcher = null;
		}
		catch
		{
		}
		try
		{
			// Waits at most half a second for the thread to exit, and clears it even if the thread
			// is still running.
			thread?.Join(TimeSpan.FromSeconds(0.5));
			thread = null;
		}
		catch
		{
		}
	}

	public void Flush()
	{
		Shutdown();
	}
}
