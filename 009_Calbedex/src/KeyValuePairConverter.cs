/*
 * Extension methods that copy Key and Value between NamedValue and KeyValueStringString in either
 * direction. A null input returns null instead of throwing.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;

/// <summary>
/// Class for converting types.
/// </summary>
internal static class KeyValuePairConverter
{
    internal static KeyValueStringString ToKeyValueStringModel(this NamedValue pair)
    {
        if (pair == null)
        {
            return null;
        }

        return new KeyValueStringString(pair.Key, pair.Value);
    }

    internal static NamedValue ToPairModel(this KeyValueStringString pair)
    {
        if (pair == null)
        {
            return null;
        }

        NamedValue result = new NamedValue();
        result.Key = pair.Key;
        result.Value = pair.Value;
        return result;
    }
}
