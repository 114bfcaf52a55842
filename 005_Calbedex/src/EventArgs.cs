/*
 * Event data as mutable public fields; IViewerHost's progress handlers receive ProgressEventArgs.
 */
using System;

public sealed class ProgressEventArgs : EventArgs
{
    public bool IsCancelled;
    public bool IsCompleted;
    public ViewMode Mode;
    public string Message;
}

internal sealed class ActivationEventArgs : EventArgs
{
    public bool IsActive;
    public bool IsVisible;
}
