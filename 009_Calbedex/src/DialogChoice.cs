/// <summary>
/// The button the user chose in a host message box.
/// </summary>
public enum DialogChoice
{
    None,
    OK,
    Cancel,
    Yes,
    No
}
