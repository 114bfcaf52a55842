/*
 * Checks property-change values: under two specific keys, a string must be shorter than 256
 * characters and contain no control character.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PropertyChangeFilter2 : ValidatorBase<PluginWeb_PropertyChanges>
{
    private bool IsValidValue(KeyValueRpc_IdObject kv)
    {
        string kvValue = default;
        bool isValid = true;
        // Other keys and non-string values pass; a 256-character string fails.
        if ((long)kv.Key == GridStage.mns || (long)kv.Key == DisciplinePropertyPlugin.FallbackMasterId)
        {
            kvValue = kv.Value as string;
            if (kvValue != null)
            {
                isValid &= kvValue.Length < 256;
                isValid &= !PathUtilities.HasControlCharacter(kvValue);
            }
        }

        return isValid;
    }
}
