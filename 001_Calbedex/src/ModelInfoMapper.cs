/// <summary>
/// Null maps to null in both directions. Id is stored through the retry-count accessors and
/// UploadedDate through the last-sync-time accessors, and the reverse method reads the same pair.
/// </summary>
internal static class ModelInfoMapper
{
	public static SyncState ToDto(this AppModels.UncommittedModelInfo a)
	{
	    if (a == null)
	    {
	        return null;
	    }

	    var ret = new SyncState();
	    ret.SetRetryCount(a.Id);
	    ret.SetLastSyncTime(a.UploadedDate);

	    return ret;
	}

	public static AppModels.UncommittedModelInfo ToPendingModelInfo(this SyncState a)
	{
	    if (a == null)
	        return null;

	    var ret = new AppModels.UncommittedModelInfo();
	    ret.Id = a.GetRetryCount();
	    ret.UploadedDate = a.GetLastSyncTime();
	    return ret;
	}
}
