using System;
using System.Collections.Generic;

internal sealed class UserProjectsResponse : FileOperationResult
{
    public List<ProjectInfo> AccessibleProjects;
}
