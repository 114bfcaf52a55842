using System;
using System.Collections.Generic;

internal sealed class UserProjectAccess : ProjectNodeBase
{
    public List<UserAccount> AccessibleProjects;
}
