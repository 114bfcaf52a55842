/*
 * Answers every dialog request without showing anything. Message boxes, callbacks, settings,
 * refresh and busy-state calls do nothing, prompts return null, OpenWindow returns Cancel and
 * GetSetting returns a NullDocumentSession.
 */
using System;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed class HostBridge : IDialogBridge
{
	/// <summary>
	/// No connection is available here, so the call is logged as an error and callers must handle
	/// the null result.
	/// </summary>
	public IRemoteConnection GetConnection()
	{
		FileLogger.Error("Attempted to GetTranslations despite using standalone UI!!!", null);
		return null;
	}

	public void RegisterHostCallback(string txt, Func<string, object[], string> gettextCatalog, Action<Action> executeOnUiThreadSec)
	{
	}

	public void ResetHostState()
	{
	}

	public void ShowMessageBox(string message, string title, MessageBoxIconType2 icon, Action completed, params MessageBoxCommandData[] buttons)
	{
	}

	public void ShowMessageBox(DialogOptions socketEvent)
	{
	}

	public void ShowMessageBoxDeferred(string message, string title, MessageBoxIconType2 icon, Action completed, params MessageBoxCommandData[] buttons)
	{
	}

	/// <summary>
	/// A null choice means no answer was given.
	/// </summary>
	public MessageBoxResult2? PromptChoice(string title, string instruction, string contentIdent, string expandedControlText, string collapsedControlText)
	{
		return null;
	}

	public IDocumentSession GetSetting(MessageCatalog.FormattedMessage msg)
	{
		return new NullDocumentSession();
	}

	/// <summary>
	/// Callers see every window as cancelled by the user.
	/// </summary>
	public DialogChoice OpenWindow(string title, string instruction, MessageButtons dialogButtons, MessageIcon icon)
	{
		return DialogChoice.Cancel;
	}

	public void SetSetting(MessageCatalog.FormattedMessage socketEvent)
	{
	}

	public void RefreshView()
	{
	}

	public void SetBusyState(bool openPluginAfter, bool buildingGisEnabled = false)
	{
	}
}
