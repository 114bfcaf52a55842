/// <summary>
/// Error codes with fixed numeric values, some negative and some positive, so converting a raw
/// integer must use exactly these numbers; casting a number not listed here still gives a value but
/// matches no member.
/// </summary>
public enum ErrorCode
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
