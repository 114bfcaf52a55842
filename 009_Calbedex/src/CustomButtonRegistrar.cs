/*
 * Registers a plugin button. GetButton describes it: top placement, sort priority 5, name from
 * MessageCatalog, and icon and id from StringTable. Execute ignores the uploaded file list and
 * registers render options for the upload model's current selection.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

sealed class CustomButtonRegistrar : PluginBase
{
    public static void RegisterCustomButton(UploadPluginBase plugin, TreeSelection selection)
    {
        var provider = new BasepointProvider(plugin, selection);
        RenderOptions options = provider.GetRenderOptions();
        // RunCommands must produce the context before RegisterContext can register it on the same
        // registry.
        IPluginContext context = plugin.GetCommandRegistry().RunCommands<RenderOptions>(options);
        plugin.GetCommandRegistry().RegisterContext(context);
    }

    public override void Execute(UploadPluginBase environment, List<string> ByteBlob_Files)
    {
        RegisterCustomButton(environment, environment.UploadModel().Selection);
    }

    public override PluginWeb_CustomButton GetButton()
    {
        var CustomButton = new PluginWeb_CustomButton();
        CustomButton.Name = MessageCatalog.CustomButtonName.Render();
        CustomButton.Placement = ButtonPlacement.Top;
        CustomButton.SortPriority = 5;
        CustomButton.Icon = StringTable.Get(1874073536);
        CustomButton.Id = StringTable.Get(1874073560);
        return CustomButton;

    }
}
