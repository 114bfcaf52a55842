/// <summary>
/// Enums with fixed values; where a type defines 0, that member is its unset value.
/// </summary>
public enum UploadState
{
    ReadyForUpload = 0,
    UnsavedChanges = 1,
    NotSaved = 2
}

/// <summary>
/// No member is 0, so an unset value has no name.
/// </summary>
public enum ExportErrorCode
{
    FaultyOrNoTextureMesh = -101,
    OutOfMemoryException = -102,
    Timeout = -124,
    MissingDll = -1073741515,
    ExportAborted = -1073740791,
    PasswordProtection = 401,
    AesDescription = 4221,
    AccessViolation = -1073741819
}

public enum ViewKind
{
    None = 0,
    View = 1,
    Drawing = 2,
    Model = 3,
    IFC = 4
}

/// <summary>
/// 2 is unused, so casting 2 yields an unnamed value.
/// </summary>
public enum DialogButtons
{
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4
}
