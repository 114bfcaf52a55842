/*
 * Validator type for PluginWeb_PropertyChanges. Its helper passes any non-string value, including
 * null, and rejects a string value that contains a control character.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PropertyChangesRpc : ValidatorBase<PluginWeb_PropertyChanges>
{
    private static bool IsValueValid(KeyValueRpc_IdObject pair)
    {
        bool valid = true;
        string text = pair.Value as string;
        if (text != null)
        {
            valid &= !PathHelpers.HasControlChar(text);
        }
        return valid;
    }
}
