using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Wires the IFC configuration commands to the upload plugin and pushes configuration changes on
/// the IFC file back to the web view.
/// </summary>
internal sealed class IfcUploadController : IUserSessionProvider
{
    private readonly UploadPluginBase _rpcBase;

    public IfcUploadController(UploadPluginBase rpcBase)
    {
        _rpcBase = rpcBase;
    }

    public RenderOptions GetRenderOptions()
    {
        // Builds the render options for the IFC configuration view, with its command list
        // attached.
        var commandRouter = new RenderOptions();
        commandRouter.SetLeft(500);
        commandRouter.SetWidth(400);
        commandRouter.SetName(StringTable.kjf(1874097596));
        string serviceUri = _rpcBase.GetSessionId() + StringTable.kjf(1874121952);
        commandRouter.SetDescription(new Uri(string.Join("/", serviceUri, StringTable.kjf(1874097572))).ToString());
        var serviceCommands = new List<PluginCommands>
        { 
            new IFCConfigurationServiceCommands(this),
        };
        // Passed by ref, so AddCommands may replace the list, and the list given to SetLayers is
        // whatever it leaves.
        _rpcBase.AddCommands(ref serviceCommands);
        commandRouter.SetLayers(serviceCommands);
        return commandRouter;
    }

    public void AssignIfcConfiguration(string ifcConfiguration)
    {
        // Only the first file whose asset type is IFC is updated, and a model with no IFC file
        // falls through to the error log.
        var pluginFile = _rpcBase.UploadModel().FindFile(file => file.FileAssetType == ModelType.IFC);
        if (pluginFile != null)
        {
            // The configuration is set on the file before AddFile runs, so a failed AddFile still
            // leaves the new value on the in-memory file.
            pluginFile.IFCConfiguration = ifcConfiguration;

            // Updates, discipline name and registry refresh follow only when AddFile returns true,
            // and any other outcome is logged as a failure.
            if (_rpcBase.AddFile(pluginFile.NativeFileGuid, Identifier2.IfcModelConfig, ifcConfiguration, false))
            {
                _rpcBase.SendFilesUpdate(new List<PluginWeb_File> { pluginFile });
                _rpcBase.UploadModel().ApplyDisciplineName(ifcConfiguration);
                _rpcBase.GetCommandRegistry().Start();
                return;
            }
        }

        // pluginFile may be null here, so the file name in the message is empty in that case.
        FileLogger.Error(
            "Updating IFC Configuration on Calbedex Cloud File Failed." +
            "IFC Configuration could not be updated for File: " + pluginFile?.FileName + " New Configuration: " + ifcConfiguration, null);
    }

    public bool IsNotEmpty(string tryConfig)
    {
        return !string.IsNullOrEmpty(tryConfig);
    }

    public List<string> GetAssetNames()
    {
        var records = _rpcBase.GetImportResult().GetWarnings();
        return records.Select(record => record.Name).ToList();
    }

    public string GetCurrentName()
    {
        return _rpcBase.UploadModel().Disciplines.GetSource();
    }
}
