/*
 * Routes dialog requests through one shared static IHostBridge, which starts as a
 * DefaultHostBridge and can be swapped through SetService. Initialize runs once per open cycle. It
 * hands the bridge the current theme, a message formatter and a UI-thread invoker, and re-applies
 * the theme whenever the settings change. Closing the view shuts the bridge down and clears the
 * flag, so a later Initialize runs again. Each show method wraps its bridge call in a
 * SuppressionScope that is disposed when the call returns.
 */
using System;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed class DialogServiceProxy
{
	/// <summary>
	/// Reset shuts this instance down but keeps it in place, so later calls still go to the same
	/// bridge.
	/// </summary>
	private static IHostBridge service = new DefaultHostBridge();

	private static bool initialized = false;

	private static IDocumentView settingsView;

	public static void Initialize(IDocumentView pluginSettings)
	{
		// Repeated calls do nothing until OnClosed clears the flag. The view is stored and the
		// handlers are attached only on the first call of each cycle.
		if (!initialized)
		{
			initialized = true;
			settingsView = pluginSettings;
			ApplyTheme(pluginSettings.GetSettings().GetTheme());
			pluginSettings.AddSettingsChangedHandler(OnSettingsChanged);
			pluginSettings.AddClosedHandler(OnClosed);
		}
	}

	private static void OnSettingsChanged(object pluginSettings, EnvironmentEventArgs pluginSettingsChangedEventArgs)
	{
		// The theme comes from the stored view, not from the event arguments.
		ApplyTheme(settingsView.GetSettings().GetTheme());
	}

	private static void OnClosed(object sender, EventArgs args)
	{
		Reset();
	}

	private static void Reset()
	{
		service.Shutdown();
		initialized = false;
	}

	public static void SetService(IHostBridge muiRequester)
	{
		// The replacement is kept only when LogIfNotNull returns true; otherwise the current
		// bridge stays.
		if (ConditionRules.LogIfNotNull(muiRequester, ResourceStringLoader.LookupString(1372546045)))
		{
			service = muiRequester;
		}
	}

	public static void ShowMessage(string title, string message, MessageBoxButtons button, Action onClick, MessageBoxButton2[] extraOptions)
	{
		using (new SuppressionScope())
		{
			service.ShowMessage(title, message, button, onClick, extraOptions);
		}
	}

	public static void ShowMessage(MessageBoxOptions dialogParameters)
	{
		using (new SuppressionScope())
		{
			service.ShowMessage(dialogParameters);
		}
	}

	/// <summary>
	/// Shows an untitled OK-and-Cancel box with one extra warning-type button. Both click handlers
	/// are empty.
	/// </summary>
	public static void ShowDefaultMessage()
	{
		MessageBoxButton2 button = new MessageBoxButton2();
		button.Type = ButtonType.Warning;
		button.Text = MessageFactory.DefaultOption.GetText();
		button.OnClick = delegate
		{
		};
		MessageBoxButton2 extraButton = button;
		using (new SuppressionScope())
		{
			service.ShowMessage(string.Empty, MessageFactory.DefaultMessage.GetText(), MessageBoxButtons.OkAndCancel, delegate
			{
			}, new MessageBoxButton2[] { extraButton });
		}
	}

	/// <summary>
	/// Calls the bridge's ShowMessageOnce rather than ShowMessage.
	/// </summary>
	public static void ShowMessageAsync(string title, string message, MessageBoxButtons button, Action onClick, MessageBoxButton2[] extraOptions)
	{
		using (new SuppressionScope())
		{
			service.ShowMessageOnce(title, message, button, onClick, extraOptions);
		}
	}

	public static MessageBoxResult2? ShowChoiceDialog(string title, string message, string labelOne, string labelTwo, string initialValue)
	{
		MessageBoxResult2? result = null;
		using (new SuppressionScope())
		{
			MessageBoxResult2? choice = service.PromptForResult(title, message, labelOne, labelTwo, initialValue);
			result = choice;
		}
		return result;
	}

	public static DialogOutcome? ShowResultDialog(string message, string caption, DialogButtons buttons, MessageBoxIcon icon)
	{
		DialogOutcome? result = null;
		using (new SuppressionScope())
		{
			result = service.ShowMessageBox(message, caption, buttons, icon);
		}
		return result;
	}

	/// <summary>
	/// Takes the title and message from MessageFactory and goes through ShowMessage, so the same
	/// suppression scope applies.
	/// </summary>
	public static void ShowErrorMessage()
	{
		string message = string.Empty;
		string text = MessageFactory.ErrorTitle.GetText();
		string text2 = MessageFactory.ErrorMessage.GetText();
		message = text2;
		MessageBoxButton2 button = new MessageBoxButton2();
		button.Type = ButtonType.Warning;
		button.Text = MessageFactory.Current2.GetText();
		button.OnClick = delegate
		{
		};
		MessageBoxButton2 extraButton = button;
		ShowMessage(text, message, MessageBoxButtons.OkAndCancel, delegate
		{
		}, new MessageBoxButton2[] { extraButton });
	}

	public static ICadConnection GetServiceInfo()
	{
		return service.GetHandler();
	}

	public static IHostBridge GetService()
	{
		return service;
	}

	/// <summary>
	/// Each UI action is passed to UiDispatcher.Invoke with a null second argument.
	/// </summary>
	private static void ApplyTheme(string pluginTheme)
	{
		IHostBridge obj = service;
		Func<string, object[], string> formatAndResolveResourceMessage = Formatter.FormatMessage;
		Action<Action> invokeInUiThread = delegate(Action action)
		{
			UiDispatcher.Invoke(action, null);
		};
		obj.Initialize(pluginTheme, formatAndResolveResourceMessage, invokeInUiThread);
	}
}
