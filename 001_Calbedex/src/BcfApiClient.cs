/*
 * Wraps one XML RPC service for a single project. Each public method builds a request named by a
 * resolved string, adds its arguments and sends it through the inherited ExecuteRequest. Query
 * methods then read one typed value back out of the XML response. BuildRequest is the shared entry
 * point, so every call carries the project id, project entity and CAD program captured by the
 * constructor, plus ApiVersion. All reads pass the same two resolved names and
 * XmlDataSerializer.NullValue() to Serializer.ReadMember and cast the returned object to the
 * method's result type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;

public class BoxCadClient : XmlApiClientBase
{
    /// <summary>
    /// Project id, project entity and CAD program are set by the constructor and stamped onto every
    /// request by BuildRequest, so one client instance always speaks for one project.
    /// </summary>
    protected string ProjectId;
    protected EntityId Project;
    protected CADProgramEnum CadProgram;
    /// <summary>
    /// Protocol version handed to each new RequestBuilder; as a protected field a subclass can
    /// change it, and every request built afterwards carries the new value.
    /// </summary>
    protected int ApiVersion = 1;
    /// <summary>
    /// Keeps the project context for later requests; the endpoint name, optional remote address and
    /// a fixed false flag go straight to the base constructor.
    /// </summary>
    public BoxCadClient(string projectId, EntityId project, CADProgramEnum cadProgram, string endpointConfigurationName, string remoteAddress = null) : base(endpointConfigurationName, remoteAddress, false)
    {
        ProjectId = projectId;
        Project = project;
        CadProgram = cadProgram;
    }

    /// <summary>
    /// Starts every request: creates a builder for the named remote method and the current
    /// ApiVersion, adds the project id as an attribute and the project entity and CAD program as
    /// serialized objects. Callers then chain their own arguments onto the returned builder and
    /// pass the result to ExecuteRequest.
    /// </summary>
    protected RequestBuilder BuildRequest(string method)
    {
        var request = new RequestBuilder(method, ApiVersion);
        request.AddAttribute(StringResolver.Resolve(539591351), ProjectId);
        request.AddObject<EntityId>(StringResolver.Resolve(539602380), Project);
        request.AddObject<CADProgramEnum>(StringResolver.Resolve(539591340), CadProgram);
        return request;
    }

    public EntityId GetProject(string name)
    {
        // The name goes as a plain attribute, and the reply is read back as an EntityId.
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539602236))
            .AddAttribute(StringResolver.Resolve(539602212), name));
        return (EntityId)Serializer.ReadMember(typeof(EntityId), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public void SendFileNames(List<string> fileNames, int count)
    {
        // The response is ignored. The count is a separate caller-supplied attribute and is not
        // taken from fileNames.Count here. It is sent under a different name from the count used
        // by GetFiles and the validation calls.
        ExecuteRequest(BuildRequest(StringResolver.Resolve(539602198))
            .AddObject<List<string>>(StringResolver.Resolve(539602180), fileNames)
            .AddAttribute<int>(StringResolver.Resolve(539602283), count));
    }

    public void SendUploadMetadata(BoxUploadMetaData metaData, BoxCommentLocationModel commentLocation)
    {
        // Both arguments go as serialized objects, and the response is ignored.
        ExecuteRequest(BuildRequest(StringResolver.Resolve(539602257))
            .AddObject<BoxUploadMetaData>(StringResolver.Resolve(539602091), metaData)
            .AddObject<BoxCommentLocationModel>(StringResolver.Resolve(539602067), commentLocation));
    }

    public List<PluginProjectSetting> GetProjectSettings()
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539602165)));
        return (List<PluginProjectSetting>)Serializer.ReadMember(typeof(List<PluginProjectSetting>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    /// <summary>
    /// GetFiles and GetUploadData send identical arguments under identical names and differ only in
    /// remote method and result type. folderId goes through AddObject because it is nullable, while
    /// the non-null count is an attribute.
    /// </summary>
    public List<CAD_BoxFile> GetFiles(List<KeyValueStringString> keyValues, string path, int? folderId, int count)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539602144))
            .AddObject<List<KeyValueStringString>>(StringResolver.Resolve(539601983), keyValues)
            .AddAttribute(StringResolver.Resolve(539592609), path)
            .AddObject<int?>(StringResolver.Resolve(539590730), folderId)
            .AddAttribute<int>(StringResolver.Resolve(539601955), count));
        return (List<CAD_BoxFile>)Serializer.ReadMember(typeof(List<CAD_BoxFile>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public CAD_BoxUploadData GetUploadData(List<KeyValueStringString> keyValues, string path, int? folderId, int count)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539601934))
            .AddObject<List<KeyValueStringString>>(StringResolver.Resolve(539601983), keyValues)
            .AddAttribute(StringResolver.Resolve(539592609), path)
            .AddObject<int?>(StringResolver.Resolve(539590730), folderId)
            .AddAttribute<int>(StringResolver.Resolve(539601955), count));
        return (CAD_BoxUploadData)Serializer.ReadMember(typeof(CAD_BoxUploadData), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    /// <summary>
    /// Same argument set as GetFiles plus the includeAll flag, which is sent as a bool attribute.
    /// </summary>
    public List<BoxCADFile> GetCadFiles(List<KeyValueStringString> keyValues, bool includeAll, string path, int? folderId, int count)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539602039))
            .AddObject<List<KeyValueStringString>>(StringResolver.Resolve(539601983), keyValues)
            .AddAttribute<bool>(StringResolver.Resolve(539602024), includeAll)
            .AddAttribute(StringResolver.Resolve(539592609), path)
            .AddObject<int?>(StringResolver.Resolve(539590730), folderId)
            .AddAttribute<int>(StringResolver.Resolve(539601955), count));
        return (List<BoxCADFile>)Serializer.ReadMember(typeof(List<BoxCADFile>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    /// <summary>
    /// Sends only the project context that BuildRequest adds and reads a folder list back.
    /// </summary>
    public List<BoxCADFolder> GetFolders()
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539602004)));
        return (List<BoxCADFolder>)Serializer.ReadMember(typeof(List<BoxCADFolder>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public PluginProjectSetting GetProjectSetting(string key)
    {
        // The key is sent under the same argument name that GetUserData uses. GetKeyValue uses a
        // different name, so moving a call between these methods also means changing the name.
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539601986))
            .AddAttribute(StringResolver.Resolve(539599786), key));
        return (PluginProjectSetting)Serializer.ReadMember(typeof(PluginProjectSetting), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public KeyValueStringString GetKeyValue(string key)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599771))
            .AddAttribute(StringResolver.Resolve(539599753), key));
        return (KeyValueStringString)Serializer.ReadMember(typeof(KeyValueStringString), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public PluginUserData GetUserData(string key)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599855))
            .AddAttribute(StringResolver.Resolve(539599786), key));
        return (PluginUserData)Serializer.ReadMember(typeof(PluginUserData), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public PluginProjectSetting GetProjectSettingFor(EntityId project)
    {
        // Sends the given project under the same resolved name that BuildRequest already uses for
        // the constructor's project, so the request carries two entities with that name. Which one
        // the server reads is not decided here.
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599831))
            .AddObject<EntityId>(StringResolver.Resolve(539602380), project));
        return (PluginProjectSetting)Serializer.ReadMember(typeof(PluginProjectSetting), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public BoxCADSettings GetCadSettings(int settingsId, int? folderId)
    {
        // settingsId is a required int attribute, while folderId may be null and is added as an
        // object.
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599814))
            .AddAttribute<int>(StringResolver.Resolve(539599653), settingsId)
            .AddObject<int?>(StringResolver.Resolve(539590730), folderId));
        return (BoxCADSettings)Serializer.ReadMember(typeof(BoxCADSettings), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    /// <summary>
    /// Takes the same arguments, names and order as GetCadFiles; only the remote method and the
    /// BoxCADUploadData result differ.
    /// </summary>
    public BoxCADUploadData GetCadUploadData(List<KeyValueStringString> keyValues, bool includeAll, string path, int? folderId, int count)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599630))
            .AddObject<List<KeyValueStringString>>(StringResolver.Resolve(539601983), keyValues)
            .AddAttribute<bool>(StringResolver.Resolve(539602024), includeAll)
            .AddAttribute(StringResolver.Resolve(539592609), path)
            .AddObject<int?>(StringResolver.Resolve(539590730), folderId)
            .AddAttribute<int>(StringResolver.Resolve(539601955), count));
        return (BoxCADUploadData)Serializer.ReadMember(typeof(BoxCADUploadData), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public ValidationResult ValidateFileNames(List<ValidateFileNameData> fileNames)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599737))
            .AddObject<List<ValidateFileNameData>>(StringResolver.Resolve(539599703), fileNames));
        return (ValidationResult)Serializer.ReadMember(typeof(ValidationResult), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public List<string> FilterFileNames(List<BoxCADFile> files, List<string> fileNames, int? folderId)
    {
        // The folderId name used here differs from the one used by GetFiles, GetCadSettings and
        // the other folder-based calls.
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599682))
            .AddObject<List<BoxCADFile>>(StringResolver.Resolve(539599534), files)
            .AddObject<List<string>>(StringResolver.Resolve(539599522), fileNames)
            .AddObject<int?>(StringResolver.Resolve(539599490), folderId));
        return (List<string>)Serializer.ReadMember(typeof(List<string>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    /// <summary>
    /// The strict flag is sent as a bool attribute alongside the two lists.
    /// </summary>
    public ValidationResult ValidateFiles(List<BoxCADFile> files, List<string> fileNames, bool strict)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599602))
            .AddObject<List<BoxCADFile>>(StringResolver.Resolve(539599534), files)
            .AddObject<List<string>>(StringResolver.Resolve(539599522), fileNames)
            .AddAttribute<bool>(StringResolver.Resolve(539599581), strict));
        return (ValidationResult)Serializer.ReadMember(typeof(ValidationResult), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public ValidationResult ValidateFilesWithCount(List<BoxCADFile> files, List<string> fileNames, int count, bool strict)
    {
        // Same as ValidateFiles plus count. The count is sent under the name that GetFiles uses,
        // not the one used by SendFileNames.
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599562))
            .AddObject<List<BoxCADFile>>(StringResolver.Resolve(539599534), files)
            .AddObject<List<string>>(StringResolver.Resolve(539599522), fileNames)
            .AddAttribute<int>(StringResolver.Resolve(539601955), count)
            .AddAttribute<bool>(StringResolver.Resolve(539599581), strict));
        return (ValidationResult)Serializer.ReadMember(typeof(ValidationResult), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public bool CheckConnection()
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599413)));
        // The reply is read as a boxed bool and the cast unboxes it, so a null from ReadMember
        // would throw NullReferenceException rather than yield false.
        return (bool)Serializer.ReadMember(typeof(bool), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }
}
