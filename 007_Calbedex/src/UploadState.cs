/// <summary>
/// Upload readiness states, where ReadyForUpload is 0 and so the default.
/// </summary>
public enum UploadState {
    ReadyForUpload,
    UnsavedChanges,
    NotSaved,
}
