/// <summary>
/// Button sets a dialog can show; the value 2 is skipped.
/// </summary>
public enum DialogButtons
{
  OK = 0,
  OKCancel = 1,
  YesNoCancel = 3,
  YesNo = 4
}
