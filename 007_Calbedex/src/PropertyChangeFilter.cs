/*
 * Validates property changes. The helper fails a property only when its value is a string
 * containing a control character, so non-string values pass.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PropertyChangeFilter : ValidatorBase<PluginWeb_PropertyChanges>
{
    private static bool HasNoControlCharacters(KeyValueRpc_IdObject property)
    {
        bool valid = true;
        string text = property.Value as string;
        if (text != null)
            valid &= !PathUtilities.HasControlCharacter(text);
        return valid;
    }
}
