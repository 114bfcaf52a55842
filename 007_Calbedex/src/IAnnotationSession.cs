/// <summary>
/// Disposable receiver of session callbacks for start, incoming formatted events, text and changes
/// of a boolean flag.
/// </summary>
public interface IAnnotationSession : System.IDisposable {
    void OnEventReceived(MessageFactory.FormattedMessage message);
    void OnTextReceived(string text);
    void OnStarted();
    void OnFlagChanged(bool value);
}
