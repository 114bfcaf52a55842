using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IFileApiClient
{
    ICollection<ModelFile> GetFiles(string projectId, int? skip, int? take);
    Task<ICollection<ModelFile>> GetFilesAsync(string projectId, int? skip, int? take, CancellationToken cancellationToken);
    ICollection<ModelFile> UpdateFiles(string projectId, IEnumerable<ModelFile> files, bool? overwrite);
    Task<ICollection<ModelFile>> UpdateFilesAsync(string projectId, IEnumerable<ModelFile> files, bool? overwrite, CancellationToken cancellationToken);
    ICollection<ModelFile> DeleteFiles(string projectId, IEnumerable<string> fileIds);
    Task<ICollection<ModelFile>> DeleteFilesAsync(string projectId, IEnumerable<string> fileIds, CancellationToken cancellationToken);
    ModelRecord GetFile(string id);
    Task<ModelRecord> GetFileAsync(string id, CancellationToken cancellationToken);
}

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IEntryApiClient
{
    ICollection<EntryRecord> GetEntries(string projectId);
    Task<ICollection<EntryRecord>> GetEntriesAsync(string projectId, CancellationToken cancellationToken);
    ICollection<EntryRecord> UpdateEntries(string projectId, IEnumerable<EntryRecord> entries, bool? overwrite);
    Task<ICollection<EntryRecord>> UpdateEntriesAsync(string projectId, IEnumerable<EntryRecord> entries, bool? overwrite, CancellationToken cancellationToken);
    ModelRecord GetEntry(string id);
    Task<ModelRecord> GetEntryAsync(string id, CancellationToken cancellationToken);
}

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IEntryUpdateClient
{
    ProjectEntry UpdateEntry(ProjectEntry entry);
    Task<ProjectEntry> UpdateEntryAsync(ProjectEntry entry, CancellationToken cancellationToken);
}

[GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal enum BuildRole : int
{
    [EnumMember(Value = "Build_Admin")]
    Build_Admin = 0,
    [EnumMember(Value = "Build_Service")]
    Build_Service = 1,
}
