namespace Calbedex.Plugins.Core.Client.Bim.GeneratedClients
{
    /// <summary>
    /// The CAD service client under the name this library uses. The generated client itself is
    /// 001's App.Assets.Columns.CadModelClient; its nested models and enums (ViewSite, ViewRoom,
    /// ViewSiteApplicationTypeEnum, CADServiceCommandsCADProgramEnum) are reached through this name.
    /// </summary>
    internal class CADClient : App.Assets.Columns.CadModelClient
    {
        public CADClient(string accessToken, CADServiceCommandsCADProgramEnum cadProgram, string serviceUrl, string proxyUrl = null)
            : base(accessToken, cadProgram, serviceUrl, proxyUrl)
        {
        }
    }
}
