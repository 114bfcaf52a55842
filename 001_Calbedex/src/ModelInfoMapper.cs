/// <summary>
/// Null maps to null in both directions. Id is stored through the model id accessors and
/// UploadedDate through the uploaded date accessors, and the reverse method reads the same pair.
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
	    ret.SetModelId(a.Id);
	    ret.SetUploadedDate(a.UploadedDate);

	    return ret;
	}

	public static AppModels.UncommittedModelInfo ToPendingModelInfo(this SyncState a)
	{
	    if (a == null)
	        return null;

	    var ret = new AppModels.UncommittedModelInfo();
	    ret.Id = a.GetModelId();
	    ret.UploadedDate = a.GetUploadedDate();
	    return ret;
	}
}
