/// <summary>
/// Bridge to the host's UI and document. Initialize takes a name, a translate function from key and
/// arguments to text, and a dispatcher that receives actions to run; Shutdown ends the bridge.
/// Messages are shown in several ways: a button set with a close callback and custom buttons, an
/// options object, a show-once variant, a three-button prompt with a nullable result, and a classic
/// message box that returns DialogOutcome. Document calls get or open an annotation session for a
/// message, forward updates, set the open and modified state, and close the document. GetHandler
/// returns the CAD connection.
/// </summary>
internal interface IHostBridge {
	void Initialize(string name, System.Func<string, object[], string> translate, System.Action<System.Action> dispatch);
	void Shutdown();
	void ShowMessage(string title, string message, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons buttons, System.Action onClose, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButton2[] customButtons);
	void ShowMessage(MessageBoxOptions options);
	void ShowMessageOnce(string title, string message, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons buttons, System.Action onClose, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButton2[] customButtons);
	System.Nullable<TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxResult2> PromptForResult(string title, string message, string firstButton, string secondButton, string thirdButton);
	IAnnotationSession GetOrOpenDocument(MessageFactory.FormattedMessage message);
	void ForwardUpdate(MessageFactory.FormattedMessage message);
	void SetDocumentState(bool isOpen, bool isModified);
	void CloseDocument();
	DialogOutcome ShowMessageBox(string title, string message, DialogButtons buttons, MessageBoxIcon icon);
	ICadConnection GetHandler();
}
