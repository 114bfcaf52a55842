using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Opens the upload view for a set of files and provides its toolbar button.
/// </summary>
internal sealed class UploadPluginFactory : PluginBase
{
    /// <summary>
    /// Resolves the file mappings for the given files, builds a render context from them and runs
    /// it through the plug-in's command registry.
    /// </summary>
    public override void Execute(UploadPluginBase plugin, List<string> files)
    {
        // Resolve the file mappings for the current model
        var uploader = new FileMappingUploader(plugin, plugin.UploadModel(), new FileMappingResolver());
        // Mappings must be loaded before CreateResult, because the render options are read from
        // this uploader.
        uploader.LoadMappings(files);

        IPluginContext context = CreateResult(plugin, uploader);

        // Push the view to the application
        plugin.GetCommandRegistry().RegisterContext(context);
    }

    public override PluginWeb_CustomButton GetButton()
    {
        return new PluginWeb_CustomButton
        {
            Id = StringTable.Get(1874073515),
            Icon = StringTable.Get(1874073433),
            SortPriority = int.MaxValue,
            Name = MessageCatalog.MessageTemplate066.Render(),
            Placement = ButtonPlacement.PluginToolbar
        };
    }

    internal IPluginContext CreateResult(UploadPluginBase plugin, FileMappingUploader uploader)
    {
        RenderOptions options = uploader.GetRenderOptions();
        // The context is created with the options as they stand after mapping; later changes to
        // the uploader are not read here.
        return plugin.GetCommandRegistry().RunCommands<RenderOptions>(options);
    }
}
