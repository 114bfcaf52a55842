/*
 * Adds the comments plugin to the upload UI, and GetButton describes the slider-menu button for
 * it. Execute takes the render options from a DisciplineMapper and hooks their change callback to
 * reload the plugin's files.
 */
using System.Collections.Generic;

internal sealed class CommentsWebPlugin : PluginBase
{
    public override void Execute(UploadPluginBase plugin, List<string> buttons)
    {
        DisciplineMapper ui = new DisciplineMapper(plugin);
        RenderOptions uIExtension = ui.GetRenderOptions();
        uIExtension.SetChanged(plugin.ReloadFiles);
        // The context returned by running the commands is registered back on the same registry.
        IPluginContext uIExtensionHandle = plugin.GetCommandRegistry().RunCommands<RenderOptions>(uIExtension);
        plugin.GetCommandRegistry().RegisterContext(uIExtensionHandle);
    }

    public override Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomButton GetButton()
    {
        var customButton = new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomButton
        {
            Id = "RevitCommentsButton",
            Icon = "heroicons_solid:chat-alt-2",
            SortPriority = 3,
            Name = MessageCatalog.MessageTemplate019.Render(),
            Placement = ButtonPlacement.SliderMenu,
        };

        return customButton;
    }
}
