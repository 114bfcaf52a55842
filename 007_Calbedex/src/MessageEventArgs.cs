/*
 * Event arguments carrying one message string, fixed at construction and read through GetMessage.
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
