/*
 * Disposable busy scope: while it is held, its message, state and interactivity can be changed,
 * and it can be dismissed with a formatted message.
 */
using System;

public interface IBusyScope : IDisposable
{
    void Dismiss(MessageCatalog.FormattedMessage message);

    void SetMessage(string message);

    void ResetState();

    void SetInteractive(bool value);
}
