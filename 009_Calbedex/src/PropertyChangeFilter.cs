using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PropertyChangeFilter : ValidatorBase<PluginWeb_PropertyChanges>
{
    private bool IsValidValue(KeyValueRpc_IdObject entry)
    {
        var isValid = true;
        if ((long)entry.Key == DisciplineKeys.Name || (long)entry.Key == FieldKeys.Name)
        {
            var text = entry.Value as string;
            if (text != null)
            {
                isValid &= text.Length < 256;
                isValid &= !PathHelpers.HasControlChar(text);
            }
        }

        return isValid;
    }
}
