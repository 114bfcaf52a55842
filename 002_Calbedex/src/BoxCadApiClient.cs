/*
 * Wraps a remote service as a set of typed calls for the CAD plugin. Every public method starts
 * from CreateRequest, which stamps the request with the project name, project id and CAD program
 * type held since construction. It then chains on its own parameters, sends the request through
 * the base class's GetRPCDataMessage, and, for methods with a result, deserializes the reply's
 * "GetRPCDataResult" element into the expected type. The key and method names are looked up
 * through StringResolver at call time, so calls share no mutable state beyond the three fields set
 * in the constructor.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

public class BoxCadApiClient : ApiClientBase
{
	/// <summary>
	/// Set only in the constructor and sent with every request by CreateRequest.
	/// </summary>
	protected string projectName;

	protected EntityId projectId;

	protected CADProgramEnum programType;

	/// <summary>
	/// Passed as the version of each ApiRequest. It is protected and not readonly, so a derived
	/// client could change it before issuing calls.
	/// </summary>
	protected int apiVersion = 1;

	/// <summary>
	/// The token defaults to null, and the third base argument is fixed to false for every instance
	/// of this client.
	/// </summary>
	public BoxCadApiClient(string projectName, EntityId projectId, CADProgramEnum programType, string serviceUrl, string token = null)
		: base(serviceUrl, token, false)
	{
		this.projectName = projectName;
		this.projectId = projectId;
		this.programType = programType;
	}

	/// <summary>
	/// The shared first step of every call: the three context values go into the request before any
	/// method-specific parameter. Across this class, strings, ints and bools are added with
	/// AddKeyValue, while lists, objects, enums, EntityId and nullable ints go through AddValue,
	/// and each call returns the request so further parameters can be chained.
	/// </summary>
	protected ApiRequest CreateRequest(string methodName)
	{
		var request = new ApiRequest(methodName, apiVersion);
		request.AddKeyValue(StringResolver.ResolveString(-1736851804), projectName);
		// GetProjectSettingById adds its own argument under this same resolved key, so that
		// request carries the key twice.
		request.AddValue(StringResolver.ResolveString(-1736863265), projectId);
		request.AddValue(StringResolver.ResolveString(-1736851777), programType);
		return request;
	}

	/// <summary>
	/// Sends the name and turns the reply into the EntityId the service found.
	/// </summary>
	public EntityId GetProject(string name)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736863441))
			.AddKeyValue(StringResolver.ResolveString(-1736863433), name)
		);
		// Reads the reply by asking the deserializer for the given type from the
		// "GetRPCDataResult" element in the Calbedex.Plugins.Core data-contract namespace, using a
		// fresh serializer. The other methods with results repeat this line with only the type
		// changed.
		return (EntityId)Deserializer.RPCObjectReceive(typeof(EntityId), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// Fire-and-forget style: the reply is fetched but never deserialized, so the caller gets no
	/// result from the service.
	/// </summary>
	public void PostFileSelection(List<string> fileNames, int mode)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736863483))
			.AddValue(StringResolver.ResolveString(-1736863465), fileNames)
			.AddKeyValue(StringResolver.ResolveString(-1736863368), mode)
		);
	}

	/// <summary>
	/// Like PostFileSelection, the reply is not read and nothing is returned.
	/// </summary>
	public void PostUploadComment(BoxUploadMetaData boxUploadMetaData, BoxCommentLocationModel location)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736863422))
			.AddValue(StringResolver.ResolveString(-1736863560), boxUploadMetaData)
			.AddValue(StringResolver.ResolveString(-1736863616), location)
		);
	}

	/// <summary>
	/// Needs no parameters beyond the project context that CreateRequest adds.
	/// </summary>
	public List<PluginProjectSetting> GetProjectSettings()
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736863514))
		);
		return (List<PluginProjectSetting>)Deserializer.RPCObjectReceive(typeof(List<PluginProjectSetting>), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// Shares its four parameter keys with GetCadUploadData, and three of them with GetBoxCadFiles
	/// and GetCadUploadInfo. A null fileNameIncludeCharacters is passed on through AddValue rather
	/// than replaced.
	/// </summary>
	public List<CAD_BoxFile> GetCadFiles(List<KeyValueStringString> keyValueStrings, string fileNameIdentifierValue, int? fileNameIncludeCharacters, int svcSupportedVersion)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736863501))
			.AddValue(StringResolver.ResolveString(-1736863700), keyValueStrings)
			.AddKeyValue(StringResolver.ResolveString(-1736852558), fileNameIdentifierValue)
			.AddValue(StringResolver.ResolveString(-1736852391), fileNameIncludeCharacters)
			.AddKeyValue(StringResolver.ResolveString(-1736863696), svcSupportedVersion));
		return (List<CAD_BoxFile>)Deserializer.RPCObjectReceive(typeof(List<CAD_BoxFile>), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// Same request shape as GetCadFiles, but it calls a different remote method and reads a single
	/// CAD_BoxUploadData.
	/// </summary>
	public CAD_BoxUploadData GetCadUploadData(List<KeyValueStringString> propertiesToAdd, string fileNameIdentifierValue, int? fileNameIncludeCharacters, int svcSupportedVersion)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736863715))
			.AddValue(StringResolver.ResolveString(-1736863700), propertiesToAdd)
			.AddKeyValue(StringResolver.ResolveString(-1736852558), fileNameIdentifierValue)
			.AddValue(StringResolver.ResolveString(-1736852391), fileNameIncludeCharacters)
			.AddKeyValue(StringResolver.ResolveString(-1736863696), svcSupportedVersion));
		return (CAD_BoxUploadData)Deserializer.RPCObjectReceive(typeof(CAD_BoxUploadData), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// Adds a folder flag ahead of the parameters used by GetCadFiles.
	/// </summary>
	public List<BoxCADFile> GetBoxCadFiles(List<KeyValueStringString> keyValueStringsToCheckExistanceAgainst, bool fileNameIdentifierIsFolder, string fileNameIdentifierValue, int? fileNameIncludeCharacters, int svcSupportedVersion)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736863644))
			.AddValue(StringResolver.ResolveString(-1736863700), keyValueStringsToCheckExistanceAgainst)
			.AddKeyValue(StringResolver.ResolveString(-1736863621), fileNameIdentifierIsFolder)
			.AddKeyValue(StringResolver.ResolveString(-1736852558), fileNameIdentifierValue)
			.AddValue(StringResolver.ResolveString(-1736852391), fileNameIncludeCharacters)
			.AddKeyValue(StringResolver.ResolveString(-1736863696), svcSupportedVersion));
		return (List<BoxCADFile>)Deserializer.RPCObjectReceive(typeof(List<BoxCADFile>), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	public List<BoxCADFolder> GetBoxFolders()
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736863673))
		);
		return (List<BoxCADFolder>)Deserializer.RPCObjectReceive(typeof(List<BoxCADFolder>), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// Its key parameter goes under the same resolved key that GetUserData uses.
	/// </summary>
	public PluginProjectSetting GetProjectSetting(string settingKey)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736863663))
			.AddKeyValue(StringResolver.ResolveString(-1736859719), settingKey)
		);
		return (PluginProjectSetting)Deserializer.RPCObjectReceive(typeof(PluginProjectSetting), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	public KeyValueStringString GetKeyValue(string loadSettingsKey)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736859768))
			.AddKeyValue(StringResolver.ResolveString(-1736859750), loadSettingsKey)
		);
		return (KeyValueStringString)Deserializer.RPCObjectReceive(typeof(KeyValueStringString), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	public PluginUserData GetUserData(string pluginUserDataKEY)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736859652))
			.AddKeyValue(StringResolver.ResolveString(-1736859719), pluginUserDataKEY)
		);
		return (PluginUserData)Deserializer.RPCObjectReceive(typeof(PluginUserData), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// Unlike GetProjectSetting, which looks a setting up by a string key, this one looks it up by
	/// an EntityId.
	/// </summary>
	public PluginProjectSetting GetProjectSettingById(EntityId settingProjectId)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736859708))
			.AddValue(StringResolver.ResolveString(-1736863265), settingProjectId)
		);
		return (PluginProjectSetting)Deserializer.RPCObjectReceive(typeof(PluginProjectSetting), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// versionPreviousValue is sent under the same resolved key that the file-name methods use for
	/// fileNameIncludeCharacters.
	/// </summary>
	public BoxCADSettings GetCadSettings(int versionPreviousType, int? versionPreviousValue)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736859691))
			.AddKeyValue(StringResolver.ResolveString(-1736859850), versionPreviousType)
			.AddValue(StringResolver.ResolveString(-1736852391), versionPreviousValue)
		);
		return (BoxCADSettings)Deserializer.RPCObjectReceive(typeof(BoxCADSettings), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// Takes the same five parameters, under the same keys, as GetBoxCadFiles, but reads a single
	/// BoxCADUploadData.
	/// </summary>
	public BoxCADUploadData GetCadUploadInfo(List<KeyValueStringString> propertiesToAdd, bool fileNameIdentifierIsFolder, string fileNameIdentifierValue, int? fileNameIncludeCharacters, int svcSupportedVersion)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736859875))
			.AddValue(StringResolver.ResolveString(-1736863700), propertiesToAdd)
			.AddKeyValue(StringResolver.ResolveString(-1736863621), fileNameIdentifierIsFolder)
			.AddKeyValue(StringResolver.ResolveString(-1736852558), fileNameIdentifierValue)
			.AddValue(StringResolver.ResolveString(-1736852391), fileNameIncludeCharacters)
			.AddKeyValue(StringResolver.ResolveString(-1736863696), svcSupportedVersion));
		return (BoxCADUploadData)Deserializer.RPCObjectReceive(typeof(BoxCADUploadData), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	public ValidationResult ValidateFileNames(List<ValidateFileNameData> fileNameAndChecks)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736859798))
			.AddValue(StringResolver.ResolveString(-1736859836), fileNameAndChecks)
		);
		return (ValidationResult)Deserializer.RPCObjectReceive(typeof(ValidationResult), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// fileNameIncludeCharacters is sent here under a key of its own, not the one GetCadFiles and
	/// its siblings use.
	/// </summary>
	public List<string> FindDuplicateFiles(List<BoxCADFile> allBoxCADFiles, List<string> filteredModelFiles, int? fileNameIncludeCharacters)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736859823))
			.AddValue(StringResolver.ResolveString(-1736859971), allBoxCADFiles)
			.AddValue(StringResolver.ResolveString(-1736859983), filteredModelFiles)
			.AddValue(StringResolver.ResolveString(-1736860015), fileNameIncludeCharacters));
		return (List<string>)Deserializer.RPCObjectReceive(typeof(List<string>), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// Its flag key is also used by ValidateFilesWithLimit for updateSelectedTitles.
	/// </summary>
	public ValidationResult ValidateFiles(List<BoxCADFile> allBoxCADFiles, List<string> filteredModelFiles, bool editLocation)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736859935))
			.AddValue(StringResolver.ResolveString(-1736859971), allBoxCADFiles)
			.AddValue(StringResolver.ResolveString(-1736859983), filteredModelFiles)
			.AddKeyValue(StringResolver.ResolveString(-1736859954), editLocation)
		);
		return (ValidationResult)Deserializer.RPCObjectReceive(typeof(ValidationResult), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	public ValidationResult ValidateFilesWithLimit(List<BoxCADFile> allBoxCADFiles, List<string> filteredModelFiles, int incrementCharCount, bool updateSelectedTitles)
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736859943))
			.AddValue(StringResolver.ResolveString(-1736859971), allBoxCADFiles)
			.AddValue(StringResolver.ResolveString(-1736859983), filteredModelFiles)
			.AddKeyValue(StringResolver.ResolveString(-1736863696), incrementCharCount)
			.AddKeyValue(StringResolver.ResolveString(-1736859954), updateSelectedTitles)
		);
		return (ValidationResult)Deserializer.RPCObjectReceive(typeof(ValidationResult), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}

	/// <summary>
	/// The reply is unboxed straight to bool, so a null from the deserializer would throw here
	/// rather than read as false.
	/// </summary>
	public bool IsConnected()
	{
		var result = GetRPCDataMessage(
		CreateRequest(StringResolver.ResolveString(-1736860122))
		);
		return (bool)Deserializer.RPCObjectReceive(typeof(bool), "http://schemas.datacontract.org/2004/07/Calbedex.Plugins.Core", MetadataXmlWriter.CreateSerializer(), result, "GetRPCDataResult", null);
	}
}
