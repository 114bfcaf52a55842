using System;
using System.Collections.Generic;

internal sealed class ProjectContext : ProjectNodeBase
{
    public UserAccount Project;
}
