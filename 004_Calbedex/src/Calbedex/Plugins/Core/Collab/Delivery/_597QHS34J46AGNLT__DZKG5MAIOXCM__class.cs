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
/// Flags enum: any new member must be a distinct power of two so values can be combined.
/// </summary>
[Flags]
internal enum ExportViewFlags
{
    None = 0,
    UnScaledViews = 1,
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

public enum PropertyValueKind
{
    Unknown,
    Text,
    Date,
    List,
    Folder,
}

public enum ModelSourceApp
{
    Unknown,
    Revit,
    ArchiCad,
    Navisworks,
    Tekla,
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

internal enum TypeKind2
{
    Class,
    Enum,
}

/// <summary>
/// Every member has an explicit value, so reordering does not change them. Keep the numbers exact,
/// because they are compared as raw codes.
/// </summary>
public enum NativeErrorCode
{
    FaultyOrNoTextureMesh = -101,
    OutOfMemoryException = -102,
    Timeout = -124,
    MissingDll = -1073741515,
    ExportAborted = -1073740791,
    PasswordProtection = 401,
    AesDescription = 4221,
    AccessViolation = -1073741819,
}

/// <summary>
/// The float array travels alongside the object arguments instead of being boxed into them.
/// </summary>
internal delegate object ScriptCallback(ScriptHost host, object[] arguments, float[] values);
