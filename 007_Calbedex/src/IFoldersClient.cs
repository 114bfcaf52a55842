[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IFoldersClient {
    System.Collections.Generic.ICollection<ProjectInfo> GetAll(System.Nullable<bool> includeHidden);
    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ProjectInfo>> GetAllAsync(System.Nullable<bool> includeHidden, System.Threading.CancellationToken cancellationToken);
    ProjectInfo Create(ProjectInfo body);
    System.Threading.Tasks.Task<ProjectInfo> CreateAsync(ProjectInfo body, System.Threading.CancellationToken cancellationToken);
    ProjectInfo Get(string id);
    System.Threading.Tasks.Task<ProjectInfo> GetAsync(string id, System.Threading.CancellationToken cancellationToken);
    ProjectInfo Update(string id, ProjectInfo body);
    System.Threading.Tasks.Task<ProjectInfo> UpdateAsync(string id, ProjectInfo body, System.Threading.CancellationToken cancellationToken);
    void Delete(string id);
    System.Threading.Tasks.Task DeleteAsync(string id, System.Threading.CancellationToken cancellationToken);
    ProjectInfo GetRoot();
    System.Threading.Tasks.Task<ProjectInfo> GetRootAsync(System.Threading.CancellationToken cancellationToken);
}
