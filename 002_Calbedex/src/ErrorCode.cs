#pragma warning disable
#nullable disable

/// <summary>
/// Error codes come from several sources. Small negatives, 401 and 4221 sit beside large negatives
/// that read as signed 32-bit forms of native status codes. Compare them as ints and do not
/// renumber them.
/// </summary>
public enum ErrorCode {
    FaultyOrNoTextureMesh = -101,
    OutOfMemoryException = -102,
    Timeout = -124,
    MissingDll = -1073741515,
    ExportAborted = -1073740791,
    PasswordProtection = 401,
    AesDescription = 4221,
    AccessViolation = -1073741819,
}
