
/// <summary>
/// Value 2 is skipped; casting 2 yields an unnamed member.
/// </summary>
public enum DialogButtons : int
{
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4,
}
