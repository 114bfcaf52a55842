using System.Collections.Generic;
using ProjectAccess = UserAccount;

internal sealed class AccessibleProjectsHolder : FileOperationResult
{
    public List<ProjectAccess> AccessibleProjects;
}
