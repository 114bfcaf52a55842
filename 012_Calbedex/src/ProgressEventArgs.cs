/// <summary>
/// Progress event data: completion and failure flags, a status item and a message.
/// </summary>
public sealed class ProgressEventArgs : EventArgs
{
    public bool IsCompleted;
    public bool IsFailed;
    public ProgressItem Status;
    public string Message;
}
