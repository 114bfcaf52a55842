/*
 * Shows a WPF message box from any thread and gives it the main window as owner whenever one
 * exists.
 */
using System;
using System.Windows;
using System.Windows.Threading;

internal static class MessageBoxHelper
{
	public static MessageBoxResult Show(string message, string caption, MessageBoxButton buttons, MessageBoxImage icon)
	{
		MessageBoxResult result = MessageBoxResult.None;
		// A null caption is replaced with a default caption from the string table.
		if (caption == null)
		{
			caption = StringTable.kjf(1874085109);
		}
		// With no WPF Application there is no dispatcher or main window, so the box is shown with
		// no owner.
		if (Application.Current == null)
		{
			return MessageBox.Show(message, caption, buttons, icon);
		}
		if (Application.Current.Dispatcher.CheckAccess())
		{
			if (Application.Current.MainWindow == null)
			{
				return MessageBox.Show(message, caption, buttons, icon);
			}
			return MessageBox.Show(Application.Current.MainWindow, message, caption, buttons, icon);
		}
		// Off the UI thread the call is sent through a blocking Dispatcher.Invoke, so result is
		// set before it is returned.
		Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
		{
			if (Application.Current.MainWindow == null)
			{
				result = MessageBox.Show(message, caption, buttons, icon);
				return;
			}
			result = MessageBox.Show(Application.Current.MainWindow, message, caption, buttons, icon);
		}));
		return result;
	}
}
