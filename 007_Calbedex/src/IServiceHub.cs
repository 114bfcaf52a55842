/// <summary>
/// Gives access to the API, project repository, RPC client and project entry, and can create an API
/// for a given CAD program and version.
/// </summary>
public interface IServiceHub {
    ICalbedexApi GetApi();
    IProjectRepository GetProjectRepository();
    RpcClient GetRpcClient();
    IProjectEntry GetProjectEntry();
    ICalbedexApi CreateApi(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram program, string version);
}
