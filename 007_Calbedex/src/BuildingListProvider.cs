/*
 * Supplies the web view for picking a building and the building data it shows. CreateRequest
 * builds the dialog options: size, parent window, URL and a BuildingSelectorCommands module bound
 * to this provider. LoadBuildings asks the session's API for the current project's buildings and
 * converts each one with PluginWeb_Building.From.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class BuildingListProvider : ProviderBase<PluginWeb_Building>
{
    private readonly UploadControllerBase _m_openBuildingSelector;
    
    public BuildingListProvider(UploadControllerBase openBuildingSelector, UploadController uploadController) : base(openBuildingSelector, uploadController)
    {
        _m_openBuildingSelector = openBuildingSelector;
    }

    public override WebViewOptions CreateRequest()
    {
        var info = new WebViewOptions();
        info.SetTitle("Building Selector");
        info.SetWidth(700);
        info.SetHeight(720);
        info.SetMinWidth(500);
        info.SetMinHeight(600);
        info.SetParentHandle(_m_openBuildingSelector.GetHandle());

        var commands = new List<CommandModule>
        {
            new BuildingSelectorCommands(this)
        };
        
        // The URL is the controller's GetTitle value plus the route and a fixed query. System.Uri
        // throws if the joined string is not a valid absolute URI.
        var path = _m_openBuildingSelector.GetTitle() + "/#/building-selector";
        info.SetUrl(new System.Uri(string.Join("", new []{path, "?pageId=weTwCTL_5EmxnYVOvzjxUA"})).ToString());
        info.SetCommands(commands);
        _m_openBuildingSelector.AddCommands(ref commands);
        
        return info;
    }
    
    public List<PluginWeb_Building> LoadBuildings()
    {
        var api = _m_openBuildingSelector.GetSession().GetServiceHub().GetApi();
        // With no project context the request is made for project id 0.
        var projectId = _m_openBuildingSelector.GetProjectContext()?.uyf ?? 0;
        
        // Only ApiException is caught: it is reported at danger level and logged, and an empty
        // list is returned. Any other exception reaches the caller.
        try {
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(api.GetBuildings(projectId), PluginWeb_Building.From));
        } catch (Errors.ApiException e){
            _m_openBuildingSelector.GetBridge().ReportWithLevel(MessageNotifier.NotificationLevel.danger);
            Logger.LogError("Failed to load buildings", e);
        }

        return new List<PluginWeb_Building>();
    }
}
