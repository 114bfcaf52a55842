/// <summary>
/// The platform's error code in an error answer (UploadError.ErrorCode). No caller reads a
/// particular code, so none is named here; a code arrives as its number.
/// </summary>
internal enum ErrorCodeKind
{
}
