[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IIssuesClient {
    System.Collections.Generic.ICollection<JsonPayload> GetIssues(string projectId, System.Nullable<int> skip, System.Nullable<int> take);
    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<JsonPayload>> GetIssuesAsync(string projectId, System.Nullable<int> skip, System.Nullable<int> take, System.Threading.CancellationToken cancellationToken);
    System.Collections.Generic.ICollection<JsonPayload> SaveIssues(string projectId, System.Collections.Generic.IEnumerable<JsonPayload> issues, System.Nullable<bool> overwrite);
    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<JsonPayload>> SaveIssuesAsync(string projectId, System.Collections.Generic.IEnumerable<JsonPayload> issues, System.Nullable<bool> overwrite, System.Threading.CancellationToken cancellationToken);
    ProjectInfo GetProject(string projectId);
    System.Threading.Tasks.Task<ProjectInfo> GetProjectAsync(string projectId, System.Threading.CancellationToken cancellationToken);
}
