#pragma warning disable
#nullable disable

/// <summary>
/// The numbers skip 2. Values are matched by number, so keep them as they are.
/// </summary>
public enum DialogButtons {
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4,
}
