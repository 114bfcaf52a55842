/*
 * Describes a toolbar button and its action: Execute takes render options from the plugin's
 * property uploader, runs the registry's commands with them, and registers the returned context
 * back with the same registry.
 */
using System;
using System.Collections.Generic;

internal sealed class CustomButtonHandler : PluginBase
{
    public override void Execute(UploadPluginBase plugin, List<string> docTagIDs)
    {
        PropertyUploader uploader = new PropertyUploader(plugin);
        RenderOptions renderOptions = uploader.GetRenderOptions();
        // Hooked before RunCommands so that the plugin reloads its files whenever these options
        // report a change.
        renderOptions.SetChanged(new System.Action(plugin.ReloadFiles));
        IPluginContext context = plugin.GetCommandRegistry().RunCommands<RenderOptions>(renderOptions);

        plugin.GetCommandRegistry().RegisterContext(context);
    }

    public override Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomButton GetButton()
    {
        return new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomButton
        {
            Id = StringTable.Get(1874073369),
            Icon = StringTable.Get(1874073347),
            Name = MessageCatalog.MessageTemplate021.Render(),
            Placement = ButtonPlacement.Toolbar,
            SortPriority = 2
        };
    }
}
