/// <summary>
/// Export error codes with fixed, explicit int values, some negative and some positive; none is 0,
/// so the default value has no name.
/// </summary>
public enum ExportErrorCode : int {
    FaultyOrNoTextureMesh = -101,
    OutOfMemoryException = -102,
    Timeout = -124,
    MissingDll = -1073741515,
    ExportAborted = -1073740791,
    PasswordProtection = 401,
    AesDescription = 4221,
    AccessViolation = -1073741819,
}
