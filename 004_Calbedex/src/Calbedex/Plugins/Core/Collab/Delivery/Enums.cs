/*
 * Enums shared by the plugin: view-export flags, property value kinds, source applications, a
 * two-value type kind and native error codes.
 */
using System;


[Flags]
internal enum ExportViewFlags
{
    None = 0,
    UnScaledViews = 1,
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


internal enum TypeKind2
{
    Class,
    Enum,
}

/// <summary>
/// Members have fixed, non-sequential values, both negative and positive, so only these exact
/// integers map to named members.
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
