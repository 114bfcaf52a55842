/*
 * Makes sure WebView2 is available. It returns true at once if WebView2 is already installed.
 * Otherwise it logs a warning and shows that warning's message in a yes/no prompt, returning false
 * on No. On any other answer it returns the installer's result, with installer errors sent to the
 * file log.
 */
using System;

public static class ErrorReporting
{
	public static bool InitializeWithErrorLogging()
	{
		if (WebView2Installer.IsWebView2Installed())
		{
			return true;
		}
		if (MessageBoxService.QueryResult(FileLogger.Warn(StringTable.Get(1874084536), null).Message, StringTable.Get(1874084368), MessageButtons.YesNo, MessageIcon.Asterisk).GetValueOrDefault() == DialogChoice.No)
		{
			return false;
		}
		return WebView2Installer.InstallWebView2((string message, Exception exception) => FileLogger.Error(message, exception));
	}
}
