/*
 * Project data access: files by id or the root file, levels and the rooms of each level id,
 * project info and settings, folder creation and file deletion. It also creates mappings and
 * reports per project id and reads, updates and filters property values and files.
 */
using System.Collections.Generic;

public interface IProjectRepository
{
    List<IFileNode> GetAllFiles();
    IFileNode GetFile(EntityId id);
    List<BoxFolder> GetAllLevels();
    List<BoxFileRecord> GetRoomsForLevel(long levelId);
    IToggleSettings GetLevel(long levelId);
    ProjectInfo GetProjectInfo();
    IFileNode GetRootFile();
    ProjectSettings GetSettings();
    EntityId CreateFolder(EntityId parentId, string name);
    void DeleteFile(EntityId id);
    MappingResult CreateMapping(long projectId, List<MappingInput> inputs);
    ReportResult CreateReport(long projectId, List<ReportInput> inputs);
    void UpdatePropertyValues(EntityId fileId, PropertyUpdate update, List<PropertyChange> changes, long projectId);
    PropertyValueSet GetPropertyValues(EntityId fileId, List<PropertyQuery> queries);
    FileFilterResult GetFilteredFiles(EntityId folderId, List<long> ids);
}
