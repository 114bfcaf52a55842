using System;
using System.Collections.Generic;

internal sealed class ProjectOptionsRequest : EntityBase<FolderTree>
{
    public long ProjectID;
}
