/*
 * Ensures WebView2 is available, and asks the user before installing it when the registry check
 * fails. If the user declines, the method returns false. Otherwise the install runs with a handler
 * that sends failures to Logger.LogError.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[ComVisible(false)]
public static class ErrorReporting
{
	[Serializable]
	private sealed class ErrorLogSink
	{
		public static readonly ErrorLogSink Instance = new ErrorLogSink();

		public static Action<string, Exception> ErrorHandler;

		internal void LogError(string message, Exception exception)
		{
			Logger.LogError(message, exception);
		}
	}

	public static bool RegisterErrorReporting()
	{
		if (RegistryChecker.IsWebView2Installed())
		{
			return true;
		}
		// The warning is logged first and its Message becomes the dialog text. A null dialog
		// result counts as the enum default, so only an explicit No stops the install.
		if (DialogServiceProxy.ShowResultDialog(Logger.LogWarning(ResourceStringLoader.LookupString(1372566704), null).Message, ResourceStringLoader.LookupString(1372566616), DialogButtons.YesNo, MessageBoxIcon.Asterisk).GetValueOrDefault() == DialogOutcome.No)
		{
			return false;
		}
		// The handler is created on first use and cached in a static field.
		Action<string, Exception> handler = ErrorLogSink.ErrorHandler;
		if (handler == null)
		{
			handler = new Action<string, Exception>(ErrorLogSink.Instance.LogError);
			ErrorLogSink.ErrorHandler = handler;
		}
		return RegistryChecker.TryInstallWebView2(handler);
	}
}
