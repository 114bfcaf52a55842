using System;
using System.Collections.Generic;

internal sealed class ProjectScopedRequest : EntityBase<ProjectScopedResult>
{
	public long ProjectID;
}
