/// <summary>
/// Mutable holder of one operation's state, where only IsVisible defaults to true.
/// </summary>
internal sealed class OperationContext
{
    public string Path;
    public DataTypeDescriptor Handler;
    public string Message;
    public bool IsVisible = true;
    public bool IsEnabled;
    public bool IsReadOnly;
    public object Payload;
}
