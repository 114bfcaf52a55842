/// <summary>
/// Receives project changes with the new context, and a notice when the project closes.
/// </summary>
public interface IProjectObserver
{
    void OnProjectChanged(IProjectContext context);
    void OnClosed();
}
