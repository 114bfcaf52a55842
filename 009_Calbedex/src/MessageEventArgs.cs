/*
 * Event arguments carrying a single message string, fixed at construction.
 */
using System;

internal sealed class MessageEventArgs : EventArgs
{
    private readonly string _message;

    public MessageEventArgs(string message)
    {
        _message = message;
    }

    public string GetMessage()
    {
        return _message;
    }
}
