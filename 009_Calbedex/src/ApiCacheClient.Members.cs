using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The project data source's members: each sends one request through the client and maps the
/// platform's answer to the add-in's records. The client's project is the one it was made for.
/// </summary>
internal sealed partial class ApiCacheClient
{
    public List<IIssueRecord> GetIssues()
    {
        List<UserAccount> projects = _client.GetAccessibleProjects(new ProjectRequest5()).AccessibleProjects;
        return projects == null ? new List<IIssueRecord>() : projects.Select(UserExtensions.ToUserDto).ToList();
    }

    public IIssueRecord GetIssue(Identifier2 id)
    {
        return _client.GetProject(new ProjectRequest4 { ProjectID = id }).Project.ToUserDto();
    }

    /// <summary>
    /// The folders of the client's project, each with its parent, so callers can build the tree.
    /// </summary>
    public List<FolderRecord> GetTags()
    {
        List<FolderNode> folders = _client.GetFolders(new ProjectRequest2 { ProjectID = _tokenModel }).Folders;
        return folders == null ? new List<FolderRecord>() : folders.Select(ToFolderRecord).ToList();
    }

    /// <summary>
    /// The model files in one folder of the client's project.
    /// </summary>
    public List<Attachment> GetComments(long issueId)
    {
        List<SolteNex.ModelDescriptor> files = _client.GetFolderFiles(new ProjectFolderRequest { ProjectID = _tokenModel, FolderID = issueId }).Files;
        return files == null ? new List<Attachment>() : files.Select(ModelInfoMapper.ToModelInfo).ToList();
    }

    public IDisplayOptions GetDisplayOptions(long projectId)
    {
        return _client.GetUploadSettings(new SiteRightsRecord { SiteRightsID = projectId }).ToUploadSettings();
    }

    /// <summary>
    /// The translations of the client's project.
    /// </summary>
    public ConversionOptions GetCurrentUser()
    {
        return _client.GetLanguageSettings(new SitePayload { ProjectID = _tokenModel }).ToTranslations();
    }

    /// <summary>
    /// The project the user worked in last.
    /// </summary>
    public IIssueRecord GetSelectedIssue()
    {
        return _client.GetProfileProject(new ProfileRequest()).Project.ToUserDto();
    }

    /// <summary>
    /// The last project the user opened and when.
    /// </summary>
    public SyncState GetFilter()
    {
        return _client.GetUserPreferences(new LevelRequest()).ToProjectInfo();
    }

    public Identifier2 CreateIssue(Identifier2 id, string title)
    {
        return _client.CreateUploadLog(new ProjectNotice { ProjectID = id, Message = title }).UploadLogID;
    }

    public void DeleteIssue(Identifier2 id)
    {
        _client.SendReport(new ReportRequest { ProjectID = id });
    }

    /// <summary>
    /// The metadata and files the platform expects for an upload into the given building base.
    /// </summary>
    public ItemCollectionHolder GetItemCollection(long projectId, List<ExportOptions2> options)
    {
        UploadDataRequest request = new UploadDataRequest
        {
            ProjectID = _tokenModel,
            BuildingBaseID = projectId,
            UploadDataRequestFiles = options?.Select(ToExternalObject).ToList(),
        };
        return _client.GetUploadData(request).BuildDocument();
    }

    /// <summary>
    /// The platform's checks of the files to upload into the given building base.
    /// </summary>
    public ItemGroup GetPriorities(long projectId, List<ExportRequest> requests)
    {
        ProjectRecord2 request = new ProjectRecord2
        {
            ProjectID = _tokenModel,
            BuildingBaseID = projectId,
            Files = requests?.Select(BuildingModelMapper.ToBuildingModelDto).ToList(),
        };
        return _client.ValidateUploadFiles(request).ToValidationReport();
    }

    /// <summary>
    /// Sends the view settings and drawings of one building base of the given project.
    /// </summary>
    public void UpdateIssue(Identifier2 id, ViewFlags flags, List<TraceRecord> records, long projectId)
    {
        ProjectRecord request = new ProjectRecord
        {
            ProjectID = id,
            BuildingBaseID = projectId,
            Model = flags?.ToViewSettings(),
            Drawings = records?.Select(BuildingModelExtensions2.ToBuildingModel).ToList(),
        };
        _client.SendDrawings(request);
    }

    public ReportOptions GetIssueHistory(Identifier2 id, List<ExportOptions> options)
    {
        ViewRequest request = new ViewRequest { ProjectID = id, Files = options?.Select(FileInfoMapper.ToFileInfo).ToList() };
        return _client.GetUploadStatuses(request).ValidationResults.BuildValidationSummary();
    }

    public ExportResultCode GetRelatedIssues(Identifier2 id, List<long> ids)
    {
        return _client.SendBuildingModelIds(new BuildingModelRequest { ProjectID = id, BuildingModelIds = ids }).ResponseEnum.ToStatusCode();
    }

    private static FolderRecord ToFolderRecord(FolderNode folder)
    {
        FolderRecord record = new FolderRecord();
        record.SetId(folder.ID);
        record.SetParentId(folder.ParentID.HasValue ? (Identifier2?)folder.ParentID.Value : null);
        record.SetName(folder.Name);
        record.SetHasWritePermission(folder.CanWrite);
        record.SetDrawingMetaData(folder.RequiredDrawingMetadata?.Select(value => (Identifier2)value).ToList());
        record.SetModelMetaData(folder.RequiredModelMetadata?.Select(value => (Identifier2)value).ToList());
        return record;
    }

    private static ExternalObjectInfo ToExternalObject(ExportOptions2 option)
    {
        return new ExternalObjectInfo { Name = option.GetTitle(), ExternalID = option.GetNote(), BuildingModelID = option.GetMaxSize(), IsDrawing = option.IsEnabled() };
    }
}
