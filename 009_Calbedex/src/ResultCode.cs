/// <summary>
/// Outcome codes of the upload, sync and export steps.
/// </summary>
public enum ResultCode
{
    Ok,
    Success,
    SUCCESS,
    Retry,
    Error,
    ERROR,
    Ready,
    UPLOAD_COMMITTED_DATA,
    FreeblizationRequired,
    FreeblizationFailed
}
