using System;
using System.Collections.Generic;

/// <summary>
/// The EntityBase type argument is the type IEntityConverter.ConvertP returns for this request.
/// ModelBuildingRequest with ConvertO, ProjectScopedRequest with ConvertJ and LanguageRequest with
/// ConvertE pair the same way, so change the two together.
/// </summary>
internal sealed class ProjectFolderQuery : EntityBase<FolderQueryResult>
{
	public long ProjectID;

	public long FolderID;
}
