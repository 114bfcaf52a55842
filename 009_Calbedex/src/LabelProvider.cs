using System;
using System.Collections.Generic;

internal sealed class LabelProvider : ApiClientBase, IEntityConverter
{
	/// <summary>
	/// The platform names no path per request in this tree, so every request goes to the route
	/// itself (an empty relative path).
	/// </summary>
	private const string RequestPath = "";

	public LabelProvider(string domain, string subDomain, string version, CadApplication application, Dictionary<Type, TimeSpan> timeouts)
		: base(domain, subDomain, version, application, timeouts)
	{
	}

	public override string GetRoute() => StringTable.kjf(1874133366);

	public UserGroupInfo ConvertFirst(UserGroupDto source) => PostRequest(source, RequestPath);

	public FilterSet ConvertSecond(ProjectRequest3 source) => PostRequest(source, RequestPath);

	public ProjectFileInfo ConvertThird(ProjectFile source) => PostRequest(source, RequestPath);

	public FileOptionSetting ConvertFourth(FileOptionDto source) => PostRequest(source, RequestPath);

	public FileListResponse ConvertFifth(ProjectRequest source) => PostRequest(source, RequestPath);

	public FileHashRecord ConvertSixth(FileLink source) => PostRequest(source, RequestPath);

	public ModelSet ConvertSeventh(FileReference source) => PostRequest(source, RequestPath);
}
