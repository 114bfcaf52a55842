[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface ICommentsClient {
    System.Collections.Generic.ICollection<CommentDto> GetComments(string projectId);
    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<CommentDto>> GetCommentsAsync(string projectId, System.Threading.CancellationToken cancellationToken);
    System.Collections.Generic.ICollection<CommentDto> SaveComments(string projectId, System.Collections.Generic.IEnumerable<CommentDto> comments, System.Nullable<bool> overwrite);
    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<CommentDto>> SaveCommentsAsync(string projectId, System.Collections.Generic.IEnumerable<CommentDto> comments, System.Nullable<bool> overwrite, System.Threading.CancellationToken cancellationToken);
    ProjectInfo GetProject(string projectId);
    System.Threading.Tasks.Task<ProjectInfo> GetProjectAsync(string projectId, System.Threading.CancellationToken cancellationToken);
}
