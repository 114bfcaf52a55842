/*
 * Annotation session whose callbacks and Dispose all have empty bodies, so calls made on it have
 * no effect.
 */
using System;

internal sealed class NoOpHandler : IAnnotationSession, IDisposable
{
    public void OnStarted()
    {
    }

    public void Dispose()
    {
    }

    public void OnFlagChanged(bool value)
    {
    }

    public void OnEventReceived(MessageFactory.FormattedMessage message)
    {
    }

    public void OnTextReceived(string text)
    {
    }
}
