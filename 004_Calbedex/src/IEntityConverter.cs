using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Collab.Delivery;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// For the request types in DataModels, each result is the type their EntityBase base names. For
/// example, ConvertP turns a ProjectFolderQuery into a FolderQueryResult.
/// </summary>
internal interface IEntityConverter
{
	SiteRights ConvertA(SiteRightsRecord record);

	UserProjectAccess ConvertB(UserAccessRequest request);

	ProjectReference2 ConvertC(ProjectReferenceRequest request);

	FolderTree ConvertD(ProjectOptionsRequest request);

	LanguageEntry ConvertE(LanguageRequest request);

	SheetList ConvertF(SheetListRequest request);

	UserPreferences ConvertG(PreferencesRequest request);

	ProjectErrorResult ConvertH(ProjectError error);

	StageInfo ConvertI(StageRequest request);

	ProjectScopedResult ConvertJ(ProjectScopedRequest request);

	ProjectContext ConvertK(ProjectDataRequest request);

	LinkInfo ConvertL(LinkRequest request);

	MetadataInfo ConvertM(MetadataRequest request);

	TemplateInfo ConvertN(TemplateRequest request);

	ResponseContext ConvertO(ModelBuildingRequest request);

	FolderQueryResult ConvertP(ProjectFolderQuery query);
}
