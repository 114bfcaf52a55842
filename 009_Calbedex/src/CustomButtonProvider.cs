using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;
using FluentValidation.Validators;
using Newtonsoft.Json.Linq;

internal sealed class CustomButtonProvider : PluginBase
{
    public override void Execute(UploadPluginBase data, List<string> hashes)
    {
        LevelMappingUploader uploader = new LevelMappingUploader(data, hashes);
        RenderOptions options = uploader.GetRenderOptions();
        IPluginContext context = data.GetCommandRegistry().RunCommands<RenderOptions>(options);
        data.GetCommandRegistry().RegisterContext(context);
    }

    public override PluginWeb_CustomButton GetButton()
    {
        PluginWeb_CustomButton button = new PluginWeb_CustomButton
        {
            Id = StringTable.kjf(1874073452),
            Icon = StringTable.kjf(1874073465),
            SortPriority = 1
        };
        button.Name = MessageCatalog.MessageTemplate020.Render();
        // The default ButtonPlacement value is used.
        button.Placement = default(ButtonPlacement);
        return button;
    }
}
