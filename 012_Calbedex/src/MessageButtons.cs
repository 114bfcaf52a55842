/// <summary>
/// Button sets; value 2 is skipped, and Ok is the zero default.
/// </summary>
public enum MessageButtons
{
    Ok = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4
}
