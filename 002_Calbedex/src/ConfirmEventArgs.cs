#pragma warning disable
#nullable disable

internal sealed class ConfirmEventArgs : System.EventArgs {
    public bool IsConfirmed;
    public bool IsRemembered;
}
