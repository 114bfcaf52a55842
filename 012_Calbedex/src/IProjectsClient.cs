using System.CodeDom.Compiler;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IProjectsClient
{
    ICollection<ProjectDto> GetProjects(string projectId);
    Task<ICollection<ProjectDto>> GetProjectsAsync(string projectId, CancellationToken cancellationToken);
    ICollection<ProjectDto> PostProjects(string projectId, IEnumerable<ProjectDto> body, bool? overwrite);
    Task<ICollection<ProjectDto>> PostProjectsAsync(string projectId, IEnumerable<ProjectDto> body, bool? overwrite, CancellationToken cancellationToken);
    ApiResult GetProject(string projectId);
    Task<ApiResult> GetProjectAsync(string projectId, CancellationToken cancellationToken);
}
