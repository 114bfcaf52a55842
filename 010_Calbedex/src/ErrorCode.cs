/// <summary>
/// Named integer result codes mixing negative and positive values, so zero has no named member.
/// </summary>
public enum ErrorCode : int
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
