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
	/// The route string is resolved from the string table at each call rather than cached.
	/// </summary>
	public override string GetRoute()
	{
		return StringTable.kjf(1874133055);
	}

	public ProjectUploadSettings ConvertToRecord1(SiteRightsRecord source) => PostRequest(source, RequestPath);

	public ProjectAccessList ConvertToRecord2(ProjectRequest5 source) => PostRequest(source, RequestPath);

	public ProjectHolder ConvertToRecord3(ProfileRequest source) => PostRequest(source, RequestPath);

	public FolderTree ConvertToRecord4(ProjectRequest2 source) => PostRequest(source, RequestPath);

	public LanguageSettings ConvertToRecord5(SitePayload source) => PostRequest(source, RequestPath);

	public ProjectKey ConvertToRecord6(ProjectRecord source) => PostRequest(source, RequestPath);

	public UserPreferences ConvertToRecord7(LevelRequest source) => PostRequest(source, RequestPath);

	public UploadLogEntry ConvertToRecord8(ProjectNotice source) => PostRequest(source, RequestPath);

	public UploadSubmission ConvertToRecord9(UploadDataRequest source) => PostRequest(source, RequestPath);

	public ReportRecord ConvertToRecord10(ReportRequest source) => PostRequest(source, RequestPath);

	public ProjectContext ConvertToRecord11(ProjectRequest4 source) => PostRequest(source, RequestPath);

	public ValidationReport ConvertToRecord12(ProjectRecord2 source) => PostRequest(source, RequestPath);

	public FlowSettings ConvertToRecord13(ProjectHolder2 source) => PostRequest(source, RequestPath);

	public ValidationCollector ConvertToRecord14(ViewRequest source) => PostRequest(source, RequestPath);

	public ResponseContext ConvertToRecord15(BuildingModelRequest source) => PostRequest(source, RequestPath);

	public DrawingRecord ConvertToRecord16(ProjectFolderRequest source) => PostRequest(source, RequestPath);
}
