/*
 * A request entity typed by ProjectContext that carries a project ID.
 */
using System;
using System.Collections.Generic;

internal sealed class ProjectDataRequest : EntityBase<ProjectContext>
{
    public long ProjectID;
}







