using System;

namespace Calbedex.Plugins.Core.Collab.Delivery
{
    /// <summary>
    /// None is 0 and so is the value a field gets when nothing sets it.
    /// </summary>
    public enum DeliveryType
    {
        None,
        Team,
        Collab
    }
}

/// <summary>
/// Several names share one value (16, 48, 64), so turning a value back into a name cannot tell
/// aliases apart. The values match the Win32 MessageBox icon flags.
/// </summary>
public enum MessageIcon
{
    None = 0,
    Error = 16,
    Hand = 16,
    Stop = 16,
    Question = 32,
    Exclamation = 48,
    Warning = 48,
    Asterisk = 64,
    Information = 64,
}


/// <summary>
/// Values match the Win32 MessageBox button flags, which is why 2 is skipped.
/// </summary>
public enum DialogButtons
{
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4,
}
