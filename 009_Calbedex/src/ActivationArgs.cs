using System;

/// <summary>
/// Raised by the session when it becomes active on a project item; tools re-navigate to it.
/// </summary>
public sealed class ActivationArgs : EventArgs
{
    public bool IsActive;
    public UploadItem Item;
    public string Url;
    public bool Handled;
}
