/*
 * Extension methods that convert a string key-value pair between the legacy RPC model and the
 * shared client model by copying Key and Value.
 */
using Shared = Calbedex.Plugins.Core.Client.Shared;
using LegacyKeyValueStringString = Calbedex.Plugins.Core.RPC.KeyValueStringString;

internal static class KeyValueStringStringModelConversions
{
    internal static Shared.Models.KeyValueStringString ToKeyValue(this LegacyKeyValueStringString item)
    {
        // Null maps to null in both directions, so optional pairs convert without extra checks.
        if (item == null)
        {
            return null;
        }
        return new Shared.Models.KeyValueStringString(item.Key, item.Value);
    }

    internal static LegacyKeyValueStringString ToLegacy(this Shared.Models.KeyValueStringString model)
    {
        if (model == null)
        {
            return null;
        }
        return new LegacyKeyValueStringString {Key = model.Key, Value = model.Value};
    }
}
