/*
 * Backs a web picker for FM buildings. GetRenderOptions sizes and places the window, points it at
 * the upload page's FMPicker route, and registers a BuildingSelectorFMCommands bound to this
 * instance. The other methods answer that page: they list FM building info from the server client,
 * match a project building by id, or look up a BIM base id. Each query catches any exception,
 * reports a danger message, logs the error, and returns an empty list or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FmBuildingCommand : BuildingSyncBase<PluginWeb_FMBuilding>
{
    private readonly UploadPluginBase _plugin;

    public FmBuildingCommand(UploadPluginBase plugin, UploadSession session) : base(plugin, session)
    {
        _plugin = plugin;
    }

    public override RenderOptions GetRenderOptions()
    {
        var settings = new RenderOptions();
        settings.SetName("Select Building");
        settings.SetWidth(700);
        settings.SetLeft(720);
        settings.SetHeight(500);
        settings.SetTop(600);

        string url = _plugin.GetSessionId() + "/Upload/webpage_harsep.index.html";

        List<PluginCommands> commands = new List<PluginCommands>();
        commands.Add(new BuildingSelectorFMCommands(this));

        // With session id S, the joined string is "S/Upload/webpage_harsep.index.html#/FMPicker".
        // The Uri constructor throws unless that string is an absolute URI, so S must begin with a
        // scheme.
        settings.SetDescription(new Uri(string.Join("#/", new[] { url, "FMPicker" })).ToString());
        settings.SetLayers(commands);
        _plugin.AddCommands(ref commands);

        return settings;
    }

    public List<PluginWeb_FMBuilding> GetBuildings()
    {
        ServerErrorHandler buildingClient = _plugin.GetSession().GetToolbar().GetSettings();
        try {
            // A null reply from the server is treated as no buildings.
            var fmBuildings = buildingClient.GetBuildingInfos() ?? new List<FmBuildingInfo>(); //Call Server
            return fmBuildings.Select(PluginWeb_FMBuilding.From).ToList();
        }
        catch (Exception e) {
            _plugin.MessageRouter().ReportWithKind(MessageNotifier.MessageKind.danger);
            FileLogger.Error("Could not get FM Buildings", e);
        }

        return new List<PluginWeb_FMBuilding>();
    }

    public PluginWeb_Building? GetBuilding(long? fmBuildingId)
    {
        try
        {
            IProjectApiService projectApi = _plugin.GetSession().GetToolbar().GetDocument();
            UploadItem item = _plugin.GetItemState();
            // The project id is read from the item state's FileSize, and falls back to 0 when
            // there is no item state.
            long projectId = item == null ? 0L : item.FileSize;
            // Find gives the first project item whose GetEndOffset equals fmBuildingId, or null
            // when none does, and that result goes straight to From.
            return PluginWeb_Building.From(projectApi.GetItemsForProject(projectId).Find(x => x.GetEndOffset() == fmBuildingId));
        }
        catch (Exception e) {
            _plugin.MessageRouter().ReportWithKind(MessageNotifier.MessageKind.danger);
            FileLogger.Error(string.Format("Could not get building Id: {0}, From Project: {1}", fmBuildingId, _plugin.GetItemState()?.FileSize ?? 0L), e);
        }

        return null;
    }

    internal long? GetBimBuildingBaseId(int masterId)
    {
        try
        {
            ServerErrorHandler buildingClient = _plugin.GetSession().GetToolbar().GetSettings();
            // SendInt is called before the list is fetched.
            buildingClient.SendInt(masterId);
            // There is no null fallback here as in GetBuildings, so a null list raises inside the
            // try and also ends in the catch, returning null.
            FmBuildingInfo building = buildingClient.GetBuildingInfos().Find(x => x.MasterId == masterId);
            return building?.BimBuildingBaseId;
        }
        catch (Exception e) {
            _plugin.MessageRouter().ReportWithKind(MessageNotifier.MessageKind.danger);
            FileLogger.Error("Could not get FM Buildings", e);
            return null;
        }
    }
}
