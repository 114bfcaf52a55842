/// <summary>
/// Message button sets; no member has the value 2.
/// </summary>
public enum MessageButtons
{
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4,
}
