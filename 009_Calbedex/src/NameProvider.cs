/*
 * Sends typed requests to a single platform route. Every public method hands its request object
 * and an empty relative path to PostRequest from ApiClientBase and returns what that call yields.
 * The route comes from GetRoute. The constructor passes the domain, subdomain, version,
 * application and per-type timeouts to the base unchanged.
 */
using System;
using System.Collections.Generic;

internal sealed class NameProvider : ApiClientBase, ICoreMapper
{
	/// <summary>
	/// The platform names no path per request in this tree, so every request goes to the route
	/// itself (an empty relative path).
	/// </summary>
	private const string RequestPath = "";

	public NameProvider(string domain, string subDomain, string version, CadApplication application, Dictionary<Type, TimeSpan> timeouts)
		: base(domain, subDomain, version, application, timeouts)
	{
	}

	/// <summary>
	/// Fixed route string shared by all sixteen request methods below.
	/// </summary>
	public override string GetRoute()
	{
		return StringTable.kjf(1874133055);
	}

	/// <summary>
	/// The request methods differ only in their request and result types. None adds checks or error
	/// handling of its own, so any failure comes from PostRequest.
	/// </summary>
	public ProjectUploadSettings GetUploadSettings(SiteRightsRecord source) => PostRequest(source, RequestPath);

	public ProjectAccessList GetAccessibleProjects(ProjectRequest5 source) => PostRequest(source, RequestPath);

	public ProjectHolder GetProfileProject(ProfileRequest source) => PostRequest(source, RequestPath);

	public FolderTree GetFolders(ProjectRequest2 source) => PostRequest(source, RequestPath);

	public LanguageSettings GetLanguageSettings(SitePayload source) => PostRequest(source, RequestPath);

	public ProjectKey SendDrawings(ProjectRecord source) => PostRequest(source, RequestPath);

	public UserPreferences GetUserPreferences(LevelRequest source) => PostRequest(source, RequestPath);

	public UploadLogEntry CreateUploadLog(ProjectNotice source) => PostRequest(source, RequestPath);

	public UploadSubmission GetUploadData(UploadDataRequest source) => PostRequest(source, RequestPath);

	public ReportRecord SendReport(ReportRequest source) => PostRequest(source, RequestPath);

	public ProjectContext GetProject(ProjectRequest4 source) => PostRequest(source, RequestPath);

	public ValidationReport ValidateUploadFiles(ProjectRecord2 source) => PostRequest(source, RequestPath);

	public FlowSettings GetFlowSettings(ProjectHolder2 source) => PostRequest(source, RequestPath);

	public ValidationCollector GetUploadStatuses(ViewRequest source) => PostRequest(source, RequestPath);

	public ResponseContext SendBuildingModelIds(BuildingModelRequest source) => PostRequest(source, RequestPath);

	public DrawingRecord GetFolderFiles(ProjectFolderRequest source) => PostRequest(source, RequestPath);
}
