/// <summary>
/// Outcome codes of the upload, sync and export steps: each caller names the same three outcomes
/// (done, do again, failed) in its own words, so the names of one outcome share its value.
/// </summary>
public enum ResultCode
{
    Ok,
    Success = Ok,
    SUCCESS = Ok,
    Retry,
    Error,
    ERROR = Error,
    Ready = Ok,
    UPLOAD_COMMITTED_DATA = Retry,
    FreeblizationRequired = Retry,
    FreeblizationFailed = Error
}
