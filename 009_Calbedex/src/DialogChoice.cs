/// <summary>
/// Button the user chose in a message box (numbered as the Windows message box results).
/// </summary>
public enum DialogChoice
{
    None = 0,
    OK = 1,
    Cancel = 2,
    Yes = 6,
    No = 7,
}
