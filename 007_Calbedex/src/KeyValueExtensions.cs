/*
 * Converts between KeyValueEntry and KeyValueStringString by copying Key and Value into a new
 * object. A null input returns null in both directions.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;

internal static class KeyValueExtensions
{
    internal static KeyValueStringString ToKeyValueModel(this KeyValueEntry entry)
    {
        if (entry == null)
        {
            return null;
        }
        return new KeyValueStringString(entry.Key, entry.Value);
    }

    internal static KeyValueEntry ToKeyValueEntry(this KeyValueStringString model)
    {
        if (model == null)
        {
            return null;
        }
        // The entry is built fresh, so later changes to its fields do not touch the source model.
        KeyValueEntry entry = new KeyValueEntry();
        entry.Key = model.Key;
        entry.Value = model.Value;
        return entry;
    }
}
