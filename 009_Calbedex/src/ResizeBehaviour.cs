internal sealed partial class ResizeBehaviour
{
    /// <summary>
    /// The window that shows the page closes itself; nothing is left to close here.
    /// </summary>
    public void CloseProgram()
    {
    }

    public bool IsLoggedInWrapper()
    {
        return StoreProvider.IsLoggedIn();
    }
}
