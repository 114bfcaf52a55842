using System;
using System.Collections.Generic;

/// <summary>
/// Each request derives from RequestBase with its response type, which ties the request to the
/// result it returns.
/// </summary>
internal sealed class ProjectFoldersRequest : EntityBase<FolderListResponse>
{
    public long ProjectID;
}
