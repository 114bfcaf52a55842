using System;

/// <summary>
/// Holds an uncommitted model's id and upload date; the date is null when it is not known.
/// </summary>
internal sealed class SyncState {
    private int _modelId;
    private DateTime? _uploadedDate;

    public int GetModelId() {
        return _modelId;
    }
    public void SetModelId(int modelId) {
        _modelId = modelId;
    }
    public DateTime? GetUploadedDate() {
        return _uploadedDate;
    }
    public void SetUploadedDate(DateTime? uploadedDate) {
        _uploadedDate = uploadedDate;
    }
}
