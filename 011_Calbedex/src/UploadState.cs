/// <summary>
/// Upload readiness states, with ReadyForUpload as the default zero.
/// </summary>
public enum UploadState
{
    ReadyForUpload = 0,
    UnsavedChanges = 1,
    NotSaved = 2,
}
