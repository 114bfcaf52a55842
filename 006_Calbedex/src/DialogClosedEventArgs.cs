using System;

internal sealed class DialogClosedEventArgs : EventArgs
{
    public bool Accepted;
    public bool Cancelled;
}
