using System;

/// <summary>
/// Retry count and last sync time; a null time means no sync was recorded.
/// </summary>
internal sealed class SyncState {
    private int _retryCount;
    private DateTime? _lastSyncTime;

    public int GetRetryCount() {
        return _retryCount;
    }
    public void SetRetryCount(int retryCount) {
        _retryCount = retryCount;
    }
    public DateTime? GetLastSyncTime() {
        return _lastSyncTime;
    }
    public void SetLastSyncTime(DateTime? lastSyncTime) {
        _lastSyncTime = lastSyncTime;
    }
}
