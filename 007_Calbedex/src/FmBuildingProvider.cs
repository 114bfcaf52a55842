/*
 * Serves the FM building selection page and the building lookups behind it. BuildPageOptions sets
 * the window title, size limits and URL, and registers a BuildingSelectorFMCommands module bound
 * to this provider before the controller adds its own commands. LoadBuildings and
 * FindBuildingBaseId read FM buildings through the session's RPC client, and FindBuilding searches
 * the API's buildings for the current project. Failures inside each try block raise a danger-level
 * notification through the bridge, are logged, and turn into an empty list or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FmBuildingProvider : ProviderBase<PluginWeb_FMBuilding>
{
    /// <summary>
    /// The same controller is also passed to the base; it is kept here for session, bridge and
    /// project-context access.
    /// </summary>
    private readonly UploadControllerBase _controller;

    public FmBuildingProvider(UploadControllerBase controller, UploadController uploadController) : base(controller, uploadController)
    {
        _controller = controller;
    }

    public override WebViewOptions BuildPageOptions()
    {
        var options = new WebViewOptions();
        options.SetTitle(ResourceStringLoader.LookupString(1372556324));
        options.SetWidth(700);
        options.SetHeight(720);
        options.SetMinWidth(500);
        options.SetMinHeight(600);
        // The page URL joins this base with a further resource segment, using a resource string as
        // separator; new Uri throws unless the joined text is an absolute URI.
        string baseUrl = _controller.GetTitle() + ResourceStringLoader.LookupString(1372529356);
        var commands = new List<CommandModule>();
        commands.Add(new BuildingSelectorFMCommands(this));

        options.SetUrl(new Uri(string.Join(ResourceStringLoader.LookupString(1372536304), new string[] { baseUrl, ResourceStringLoader.LookupString(1372556291) })).ToString());
        options.SetCommands(commands);
        // The list is set on the options first, then passed by ref, so the controller may extend
        // or replace this local list afterwards.
        _controller.AddCommands(ref commands);
        return options;
    }

    public List<PluginWeb_FMBuilding> LoadBuildings()
    {
        RpcClient client = _controller.GetSession().GetClients().GetRpcClient();

        try
        {
            // A null result from the RPC call is treated as no buildings, so the mapping below
            // always gets a list.
            var fbm = client.GetFmBuildings() ?? new List<FmBuildingInfo>();
            return fbm.Select(PluginWeb_FMBuilding.From).ToList();
        }
        catch (Exception ex)
        {
            _controller.GetBridge().ReportWithLevel(MessageNotifier.NotificationLevel.danger);
            Logger.LogError(ResourceStringLoader.LookupString(1372557283), ex);
        }
        // Reached only when the try block throws.
        return new List<PluginWeb_FMBuilding>();
    }

    public PluginWeb_Building FindBuilding(long? id)
    {
        try
        {
            ICalbedexApi api = _controller.GetSession().GetClients().GetApi();
            AccessItem context = _controller.GetProjectContext();
            // Without a project context, the buildings of project 0 are queried.
            long projectId = context == null ? 0L : context.ProjectId;
            // A null id matches no building, because comparing with a null long? is false; when
            // nothing matches, the default from Find is passed to From as is.
            var building = api.GetBuildings(projectId).Find(x => x.GetCount() == id);
            return PluginWeb_Building.From(building);
        }
        catch (Exception ex)
        {
            _controller.GetBridge().ReportWithLevel(MessageNotifier.NotificationLevel.danger);
            // The message carries the requested id and the project id, which falls back to 0 when
            // there is no context.
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372557263), id, _controller.GetProjectContext()?.ProjectId ?? 0L), ex);
        }

        return null;
    }

    internal long? FindBuildingBaseId(int masterId)
    {
        try
        {
            RpcClient client = _controller.GetSession().GetClients().GetRpcClient();
            // SetRelatedBuilding is called before the list is read, so the lookup below runs after
            // the related building is set.
            client.SetRelatedBuilding(masterId);
            // Takes the first building with this MasterId; if none matches, the result is null.
            var fvm = client.GetFmBuildings().Find(x => x.MasterId == masterId);
            return fvm?.BimBuildingBaseId;
        }
        catch (Exception ex)
        {
            _controller.GetBridge().ReportWithLevel(MessageNotifier.NotificationLevel.danger);
            Logger.LogError(ResourceStringLoader.LookupString(1372557283), ex);
            return null;
        }
    }
}
