/*
 * Supplies a plugin toolbar button and its action. GetButton builds the button descriptor, and
 * Execute runs when the button is used, handing the selected ids to the upload plugin to refresh
 * its selected model.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class CustomButtonFactory : PluginBase
{
    public override void Execute(UploadPluginBase plugin, List<string> selectedIds)
    {
        plugin.RefreshSelectedModel(selectedIds);
    }

    public override PluginWeb_CustomButton GetButton()
    {
        // Id and Icon come from numeric string-table keys, and the label is rendered from a
        // message template. SortPriority 10 with default placement sets where the button is
        // ordered.
        PluginWeb_CustomButton result = new PluginWeb_CustomButton
        {
            Id = StringTable.Get(1874073581),
            Name = MessageCatalog.MessageTemplate079.Render(),
            Icon = StringTable.Get(1874067866),
            Placement = ButtonPlacement.Default,
            SortPriority = 10
        };
        return result;
    }
}
