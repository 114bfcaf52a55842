using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The project-query service of one project: each member sends one request through the client and
/// reads the platform's answer; a client error (4xx) answers that the value is missing.
/// </summary>
internal sealed class ProjectFileService : IProjectQueryService
{
    private readonly IEntityConverter _client;
    private readonly Identifier2 _projectId;

    /// <summary>
    /// As the older version's file service: the client reports Revit and keeps the default timeout
    /// for every request.
    /// </summary>
    public ProjectFileService(string domain, string subDomain, Identifier2 projectId)
    {
        _client = new LabelProvider(domain, subDomain, StringTable.Get(1874117494), CadApplication.Revit, new Dictionary<Type, TimeSpan>());
        _projectId = projectId;
    }

    /// <summary>
    /// The project's user groups.
    /// </summary>
    public Result2<UserGroupInfo> GetProjects() => Ask(() => _client.ConvertFirst(new UserGroupDto { ProjectId = _projectId }));

    /// <summary>
    /// The user's discipline in the project.
    /// </summary>
    public Result2<FilterSet> GetFilterSets() => Ask(() => _client.ConvertSecond(new ProjectRequest3 { ProjectId = _projectId }));

    /// <summary>
    /// The hash of one file of the project.
    /// </summary>
    public Result2<string> GetDisplayName(Identifier identifier) =>
        Ask(() => _client.ConvertSixth(new FileLink { FileId = identifier.ToString(), ProjectId = _projectId }).Hash);

    /// <summary>
    /// The project's files.
    /// </summary>
    public Result2<List<StoredItem>> GetCategories() =>
        Ask(() => (_client.ConvertFifth(new ProjectRequest { ProjectId = _projectId }).FileResponses ?? new List<FileUpdateInfo>()).Select(ToStoredItem).ToList());

    public Result2<ModelSet> GetDetails(Identifier identifier) =>
        Ask(() => _client.ConvertSeventh(new FileReference { FileId = identifier.ToString(), ProjectId = _projectId }));

    /// <summary>
    /// Sends one file of this model (its native id, discipline, binary slot, name and checksum).
    /// </summary>
    public Outcome CreateRecord(Identifier identifier, string name, long id, string firstValue, string secondValue, string thirdValue)
    {
        ProjectFile request = new ProjectFile
        {
            ProjectId = _projectId,
            FileId = identifier.ToString(),
            NativeId = name,
            DisciplineId = id,
            BinarySlotGuid = firstValue,
            FileName = secondValue,
            CheckSum = thirdValue,
        };
        try
        {
            _client.ConvertThird(request);
            return Outcome.Success();
        }
        catch (Exception e) when (ApiCacheClient.IsClientError<ProjectFileInfo>(e))
        {
            return Outcome.Failure(e.Message);
        }
    }

    /// <summary>
    /// The file of the project that a file of this model would replace.
    /// </summary>
    public Result2<FileOptionSetting> GetRecords(Identifier identifier, string name, long id) =>
        Ask(() => _client.ConvertFourth(new FileOptionDto { ProjectId = _projectId, FileId = identifier.ToString(), FileName = name, DisciplineId = id }));

    private static Result2<T> Ask<T>(Func<T> request)
    {
        try
        {
            return request();
        }
        catch (Exception e) when (ApiCacheClient.IsClientError<FileOperationResult>(e))
        {
            return Result2<T>.CreateMissing(e.Message);
        }
    }

    /// <summary>
    /// A file of the list as the shared models read it: its id, name, last update and (in the
    /// length) the discipline that shared it.
    /// </summary>
    private static StoredItem ToStoredItem(FileUpdateInfo entry)
    {
        StoredItem item = new StoredItem();
        Identifier.TryParse(entry.FileId, out Identifier id);
        item.SetInfo(id);
        item.SetKey(entry.FileName);
        item.SetCreated(entry.UpdatedDate);
        item.SetLength(entry.DisciplineId);
        return item;
    }
}
