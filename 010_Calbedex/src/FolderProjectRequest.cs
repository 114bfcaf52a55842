using System;
using System.Collections.Generic;

internal sealed class FolderProjectRequest : EntityBase<FolderListResponse>
{
    public long ProjectID;
}
