using System;
using System.Collections.Generic;

internal sealed class FolderInfo
{
	public long Id;

	public long? ParentID;

	public string Name;

	public bool CanWrite;

	public List<long> RequiredDrawingMetadata;

	public List<long> RequiredModelMetadata;
}
