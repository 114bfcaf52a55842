[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface ITagsClient {
    System.Collections.Generic.ICollection<IdPayload> GetTags(string projectId, System.Nullable<int> skip, System.Nullable<int> take);
    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<IdPayload>> GetTagsAsync(string projectId, System.Nullable<int> skip, System.Nullable<int> take, System.Threading.CancellationToken cancellationToken);
    System.Collections.Generic.ICollection<IdPayload> SaveTags(string projectId, System.Collections.Generic.IEnumerable<IdPayload> tags, System.Nullable<bool> overwrite);
    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<IdPayload>> SaveTagsAsync(string projectId, System.Collections.Generic.IEnumerable<IdPayload> tags, System.Nullable<bool> overwrite, System.Threading.CancellationToken cancellationToken);
    ProjectInfo GetProject(string projectId);
    System.Threading.Tasks.Task<ProjectInfo> GetProjectAsync(string projectId, System.Threading.CancellationToken cancellationToken);
}
