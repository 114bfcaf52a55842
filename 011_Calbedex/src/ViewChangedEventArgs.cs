/*
 * Event data with changed and final flags, a source and a message.
 */
using System;

public sealed class ViewChangedEventArgs : EventArgs
{
    public bool IsChanged;
    public bool IsFinal;
    public bus Source;
    public string Message;
}
