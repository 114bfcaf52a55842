internal sealed partial class ResizeBehaviour
{
    /// <summary>
    /// Closes the window that shows the page; the host that makes the behaviour hands it in (a
    /// tool's registry closes its active window with Start, as the collab page's close does).
    /// </summary>
    public System.Action CloseWindow;

    public void CloseProgram()
    {
        CloseWindow?.Invoke();
    }

    public bool IsLoggedInWrapper()
    {
        return StoreProvider.IsLoggedIn();
    }
}
