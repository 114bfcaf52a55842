/*
 * Runs the local file mapping step of an upload. GetLocalFileMappings builds mapping models from
 * the coordinator's validation report and the controller's entries and items.
 * DisplayLocalFileMappingExplorerControl opens a view whose command set wraps this object, and
 * OnSaveMappings splits edited mappings and writes them back to the controller. GetMappingModels
 * returns null until GetLocalFileMappings has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using RPCModelsUpload = Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class LocalFileMappingUploadTask : IRevisionProvider
{
    private readonly UploadCoordinator _coordinator;
    private readonly UploadController _controller;
    /// <summary>
    /// Replaced on every GetLocalFileMappings call.
    /// </summary>
    private List<RPCModelsUpload.PluginWeb_LocalFileMappingData> _mappingModels;
    private readonly IMappingBuilder _mappingBuilder;

    public LocalFileMappingUploadTask(UploadCoordinator coordinator, UploadController controller, IMappingBuilder mappingBuilder)
    {
        _coordinator = coordinator;
        _controller = controller;
        _mappingBuilder = mappingBuilder;
    }

    public ViewSettings GetRevisionInfo() {
        ViewSettings settings = new ViewSettings();
        settings.SetTitle(StringResolver.Resolve(539558956));
        settings.SetWidth(550);
        settings.SetLeft(700);
        settings.SetHeight(500);
        settings.SetTop(600);
        string baseAddress = _coordinator.GetDescription() + StringResolver.Resolve(539597057);
        List<PluginCommands> commands = new List<PluginCommands>();
        commands.Add(new LocalFileMappingServiceCommands(this));
        // The joined text must form an absolute URI, or the Uri constructor throws
        // UriFormatException.
        settings.SetNotes(new Uri(string.Join(StringResolver.Resolve(539594735), new string[] { baseAddress, StringResolver.Resolve(539558933) })).ToString());
        settings.SetItems(commands);
        _coordinator.RegisterCommands(ref commands);
        return settings;
    }
    public bool GetLocalFileMappings() {
        _mappingModels = _mappingBuilder.BuildMappings(_coordinator.GetValidationReport().Components(), _coordinator.GetValidationReport().Elements(), _controller.GetEntries(), _controller.GetItems());
        // With zero models, the builder's component and file links go straight to the controller
        // and false is returned; any model makes it return true without touching the controller.
        if (_mappingModels.Count > 0) {
            return true;
        }
        _controller.SetEntriesAndItems(_mappingBuilder.GetComponentLinks(), _mappingBuilder.GetFileLinks());
        return false;
    }
    public void DisplayLocalFileMappingExplorerControl() {
        ViewSettings settings = GetRevisionInfo();
        IServerSession session = _coordinator.GetContext().RegisterCommands<ViewSettings>(settings);
        _coordinator.GetContext().AddSession(session);
    }
    public List<RPCModelsUpload.PluginWeb_LocalFileMappingData> GetMappingModels() {
        return _mappingModels;
    }
    public bool HasAllSelectedEntries(List<RPCModelsUpload.PluginWeb_LocalFileMappingData> mappings) {
        // An empty list gives true, and a null list throws ArgumentNullException from All.
        return mappings.All(mapping => mapping.CalbedexFiles.SelectedEntry != null);
    }
    public void OnSaveMappings(List<RPCModelsUpload.PluginWeb_LocalFileMappingData> mappings) {
        // Item1 of the split becomes the controller's entries and Item2 its items.
        var split = _mappingBuilder.SplitMappings(mappings);
        _controller.SetEntriesAndItems(split.Item1, split.Item2);
    }
}
