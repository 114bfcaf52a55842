using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class ValidationRules2 : ValidatorBase<UploadSession>
{
    private bool HasNamedModelFile(List<PluginWeb_File> files)
    {
        // Only the first file with the Model asset type is checked; a later model file with a name
        // does not count.
        PluginWeb_File pluginWeb_File = files.Find((PluginWeb_File file) => file.FileAssetType == ModelType.Model);
        if (pluginWeb_File == null || string.IsNullOrEmpty(pluginWeb_File.NativeCadName))
        {
            return false;
        }
        return true;
    }
}
