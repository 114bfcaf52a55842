/*
 * Supplies the building-selection window for an upload session: its size, position, owner handle,
 * redirect address and command layers, plus the current project's building list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class BuildingSelectorHost : BuildingSyncBase<PluginWeb_Building>
{
    private readonly UploadPluginBase _plugin;
    public BuildingSelectorHost(UploadPluginBase plugin, UploadSession session) : base(plugin, session)
    {
        _plugin = plugin;
    }

    public override RenderOptions GetRenderOptions()
    {
        var configRequest = new RenderOptions();
        configRequest.SetName(StringTable.kjf(1874070272));
        configRequest.SetWidth(700);
        configRequest.SetLeft(720);
        configRequest.SetHeight(500);
        configRequest.SetTop(600);
        configRequest.SetHandle(_plugin.GetWindowHandle());
        // The description must form an absolute URI from the session id, this path and a table
        // string, or the Uri constructor throws.
        string RedirectUrl = _plugin.GetSessionId() + @"/Redirect";
        var options = new List<PluginCommands>();
        options.Add(new BuildingSelectorCommands(this));
        configRequest.SetDescription(new Uri(string.Join(StringTable.kjf(1874119644), new string[] { RedirectUrl, StringTable.kjf(1874070313) })).ToString());
        configRequest.SetLayers(options);
        _plugin.AddCommands(ref options);
        return configRequest;
    }

    public List<PluginWeb_Building> GetBuildings()
    {
        IProjectApiService buildingsApi = _plugin.GetSession().GetToolbar().GetDocument();
        // The project id comes from the item state's FileSize, or is 0 when there is no item
        // state.
        long projectId = _plugin.GetItemState()?.FileSize ?? 0L;
        try
        {
            return buildingsApi.GetItemsForProject(projectId).Select(PluginWeb_Building.From).ToList();
        }
        catch (XmlApiClientBase.ValidationException2 ex)
        {
            // A validation failure is shown as a danger message and logged, then falls through to
            // an empty list; other exceptions propagate to the caller.
            _plugin.MessageRouter().ReportWithKind(MessageNotifier.MessageKind.danger);
            FileLogger.Error("Failed while getting buildings from Calbedex", ex);
        }

        return new List<PluginWeb_Building>();
    }
}
