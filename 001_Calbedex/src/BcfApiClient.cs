using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;

/// <summary>
/// Client for the document service: each public method sends one XML request and deserializes the
/// reply into the declared return type.
/// </summary>
public class BoxCadClient : XmlApiClientBase
{
    protected string ProjectId;
    protected LongKey Project;
    protected CADProgramEnum CadProgram;
    /// <summary>
    /// Version passed to every request built by BuildRequest; changing it affects all calls of this
    /// client.
    /// </summary>
    protected int ApiVersion = 1;
    /// <summary>
    /// The project id, key and CAD program are fixed here and sent with every request, so one
    /// instance serves a single project and program.
    /// </summary>
    public BoxCadClient(string projectId, LongKey project, CADProgramEnum cadProgram, string endpointConfigurationName, string remoteAddress = null) : base(endpointConfigurationName, remoteAddress, false)
    {
        ProjectId = projectId;
        Project = project;
        CadProgram = cadProgram;
    }

    /// <summary>
    /// Every request starts with the same three fields, so callers only add the fields specific to
    /// their method.
    /// </summary>
    protected RequestBuilder BuildRequest(string method)
    {
        var request = new RequestBuilder(method, ApiVersion);
        request.AddAttribute(StringResolver.Resolve(539591351), ProjectId);
        request.AddObject<LongKey>(StringResolver.Resolve(539602380), Project);
        request.AddObject<CADProgramEnum>(StringResolver.Resolve(539591340), CadProgram);
        return request;
    }

    /// <summary>
    /// The name travels as an attribute in addition to the fixed project fields.
    /// </summary>
    public LongKey GetProject(string name)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539602236))
            .AddAttribute(StringResolver.Resolve(539602212), name));
        // All readers share one Deserialize pattern; only the target type differs, and the cast
        // throws if the reply holds another type.
        return (LongKey)Serializer.ReadMember(typeof(LongKey), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    /// <summary>
    /// Sends the list and a count separately; the shown code does not check that count matches the
    /// list length.
    /// </summary>
    public void SendFileNames(List<string> fileNames, int count)
    {
        ExecuteRequest(BuildRequest(StringResolver.Resolve(539602198))
            .WithParameter<List<string>>(StringResolver.Resolve(539602180), fileNames)
            .AddAttribute<int>(StringResolver.Resolve(539602283), count));
    }

    public void SendUploadMetadata(BoxUploadMetaData metaData, BoxCommentLocationModel commentLocation)
    {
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
    /// GetFiles, GetUploadData, GetCadFiles and GetCadUploadData share the same filter fields; a
    /// null folderId is passed on as a nullable parameter rather than left out.
    /// </summary>
    public List<CAD_BoxFile> GetFiles(List<KeyValueStringString> keyValues, string path, int? folderId, int count)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539602144))
            .WithParameter<List<KeyValueStringString>>(StringResolver.Resolve(539601983), keyValues)
            .AddAttribute(StringResolver.Resolve(539592609), path)
            .AddObject<int?>(StringResolver.Resolve(539590730), folderId)
            .AddAttribute<int>(StringResolver.Resolve(539601955), count));
        return (List<CAD_BoxFile>)Serializer.ReadMember(typeof(List<CAD_BoxFile>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public CAD_BoxUploadData GetUploadData(List<KeyValueStringString> keyValues, string path, int? folderId, int count)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539601934))
            .WithParameter<List<KeyValueStringString>>(StringResolver.Resolve(539601983), keyValues)
            .AddAttribute(StringResolver.Resolve(539592609), path)
            .AddObject<int?>(StringResolver.Resolve(539590730), folderId)
            .AddAttribute<int>(StringResolver.Resolve(539601955), count));
        return (CAD_BoxUploadData)Serializer.ReadMember(typeof(CAD_BoxUploadData), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public List<BoxCADFile> GetCadFiles(List<KeyValueStringString> keyValues, bool includeAll, string path, int? folderId, int count)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539602039))
            .WithParameter<List<KeyValueStringString>>(StringResolver.Resolve(539601983), keyValues)
            .AddAttribute<bool>(StringResolver.Resolve(539602024), includeAll)
            .AddAttribute(StringResolver.Resolve(539592609), path)
            .AddObject<int?>(StringResolver.Resolve(539590730), folderId)
            .AddAttribute<int>(StringResolver.Resolve(539601955), count));
        return (List<BoxCADFile>)Serializer.ReadMember(typeof(List<BoxCADFile>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public List<BoxCADFolder> GetFolders()
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539602004)));
        return (List<BoxCADFolder>)Serializer.ReadMember(typeof(List<BoxCADFolder>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    /// <summary>
    /// Uses the same key field as GetUserData but another method name.
    /// </summary>
    public PluginProjectSetting GetProjectSetting(string key)
    {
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

    /// <summary>
    /// The given project goes in the same parameter slot BuildRequest already fills with the
    /// instance's project.
    /// </summary>
    public PluginProjectSetting GetProjectSettingFor(LongKey project)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599831))
            .AddObject<LongKey>(StringResolver.Resolve(539602380), project));
        return (PluginProjectSetting)Serializer.ReadMember(typeof(PluginProjectSetting), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public BoxCADSettings GetCadSettings(int settingsId, int? folderId)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599814))
            .AddAttribute<int>(StringResolver.Resolve(539599653), settingsId)
            .AddObject<int?>(StringResolver.Resolve(539590730), folderId));
        return (BoxCADSettings)Serializer.ReadMember(typeof(BoxCADSettings), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public BoxCADUploadData GetCadUploadData(List<KeyValueStringString> keyValues, bool includeAll, string path, int? folderId, int count)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599630))
            .WithParameter<List<KeyValueStringString>>(StringResolver.Resolve(539601983), keyValues)
            .AddAttribute<bool>(StringResolver.Resolve(539602024), includeAll)
            .AddAttribute(StringResolver.Resolve(539592609), path)
            .AddObject<int?>(StringResolver.Resolve(539590730), folderId)
            .AddAttribute<int>(StringResolver.Resolve(539601955), count));
        return (BoxCADUploadData)Serializer.ReadMember(typeof(BoxCADUploadData), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public ValidationResult ValidateFileNames(List<ValidateFileNameData> fileNames)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599737))
            .WithParameter<List<ValidateFileNameData>>(StringResolver.Resolve(539599703), fileNames));
        return (ValidationResult)Serializer.ReadMember(typeof(ValidationResult), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    /// <summary>
    /// The folder field here differs from the one the GetFiles-style methods use.
    /// </summary>
    public List<string> FilterFileNames(List<BoxCADFile> files, List<string> fileNames, int? folderId)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599682))
            .WithParameter<List<BoxCADFile>>(StringResolver.Resolve(539599534), files)
            .WithParameter<List<string>>(StringResolver.Resolve(539599522), fileNames)
            .AddObject<int?>(StringResolver.Resolve(539599490), folderId));
        return (List<string>)Serializer.ReadMember(typeof(List<string>), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    public ValidationResult ValidateFiles(List<BoxCADFile> files, List<string> fileNames, bool strict)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599602))
            .WithParameter<List<BoxCADFile>>(StringResolver.Resolve(539599534), files)
            .WithParameter<List<string>>(StringResolver.Resolve(539599522), fileNames)
            .AddAttribute<bool>(StringResolver.Resolve(539599581), strict));
        return (ValidationResult)Serializer.ReadMember(typeof(ValidationResult), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    /// <summary>
    /// Same as ValidateFiles plus a count attribute.
    /// </summary>
    public ValidationResult ValidateFilesWithCount(List<BoxCADFile> files, List<string> fileNames, int count, bool strict)
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599562))
            .WithParameter<List<BoxCADFile>>(StringResolver.Resolve(539599534), files)
            .WithParameter<List<string>>(StringResolver.Resolve(539599522), fileNames)
            .AddAttribute<int>(StringResolver.Resolve(539601955), count)
            .AddAttribute<bool>(StringResolver.Resolve(539599581), strict));
        return (ValidationResult)Serializer.ReadMember(typeof(ValidationResult), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }

    /// <summary>
    /// Returns the deserialized reply; a failing call surfaces from ExecuteXml and not as false.
    /// </summary>
    public bool CheckConnection()
    {
        XElement response = ExecuteRequest(BuildRequest(StringResolver.Resolve(539599413)));
        return (bool)Serializer.ReadMember(typeof(bool), StringResolver.Resolve(539592713), XmlDataSerializer.NullValue(), response, StringResolver.Resolve(539591282), null);
    }
}

/// <summary>
/// Axis-aligned rectangle held as min and max corners.
/// </summary>
internal struct Rect
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;

    public Rect(double minX, double minY, double maxX, double maxY)
    {
        MinX = minX;
        MinY = minY;
        MaxX = maxX;
        MaxY = maxY;
    }

    public Rect(Rect other)
    {
        MinX = other.MinX;
        MinY = other.MinY;
        MaxX = other.MaxX;
        MaxY = other.MaxY;
    }

    /// <summary>
    /// Passing false gives an inverted rectangle (min at MaxValue, max at MinValue) that IsEmpty
    /// reports as empty, a start value for growing bounds; true gives the zero rectangle.
    /// </summary>
    public Rect(bool zero)
    {
        if (zero)
        {
            MinX = 0d;
            MinY = 0d;
            MaxX = 0d;
            MaxY = 0d;
            return;
        }
        MinX = double.MaxValue;
        MinY = double.MaxValue;
        MaxX = double.MinValue;
        MaxY = double.MinValue;
    }

    /// <summary>
    /// The setter keeps MinX and moves MaxX; a width of 5 with MinX 2 sets MaxX to 7.
    /// </summary>
    public double Width
    {
        get { return MaxX - MinX; }
        set { MaxX = MinX + value; }
    }

    public double Height
    {
        get { return MaxY - MinY; }
        set { MaxY = MinY + value; }
    }

    /// <summary>
    /// Zero width or height counts as empty, so the zero rectangle is empty too.
    /// </summary>
    public bool IsEmpty()
    {
        return MaxY <= MinY || MaxX <= MinX;
    }

    public Vector2D Center()
    {
        return new Vector2D((MinX + MaxX) / 2d, (MinY + MaxY) / 2d);
    }

    /// <summary>
    /// Strict test: points on the border are outside.
    /// </summary>
    public bool Contains(Vector2D point)
    {
        return point.X > MinX && point.X < MaxX && point.Y > MinY && point.Y < MaxY;
    }

    /// <summary>
    /// Inclusive test: a rectangle contains itself.
    /// </summary>
    public bool Contains(Rect other)
    {
        return other.MinX >= MinX && other.MaxX <= MaxX && other.MinY >= MinY && other.MaxY <= MaxY;
    }

    /// <summary>
    /// Rectangles that only touch at an edge do not intersect.
    /// </summary>
    public bool Intersects(Rect other)
    {
        return Math.Max(MinX, other.MinX) < Math.Min(MaxX, other.MaxX)
            && Math.Max(MinY, other.MinY) < Math.Min(MaxY, other.MaxY);
    }

    /// <summary>
    /// Corners go counterclockwise from the minimum corner when Y points up.
    /// </summary>
    public ItemList ToCorners()
    {
        var corners = new ItemList(4);
        corners.Add(new Vector2D(MinX, MinY));
        corners.Add(new Vector2D(MaxX, MinY));
        corners.Add(new Vector2D(MaxX, MaxY));
        corners.Add(new Vector2D(MinX, MaxY));
        return corners;
    }
}
