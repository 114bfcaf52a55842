/*
 * Hands out stable ids for custom property names, matched without regard to case. New ids count
 * down from the smallest CustomPropertyId enum value, so they lie below every member of that enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

static class CustomPropertyIdRegistry
{
    private static readonly Dictionary<string, int> _idsByName = new Dictionary<string, int>();
    private static int _nextId = NextCustomEnumId();

    public static int GetCustomPropertyId(string item)
    {
        var itemLower = item.ToLowerInvariant();
        if (_idsByName.TryGetValue(itemLower, out var value))
        {
            return value;
        }

        // If the enum's minimum were -5, the first new name would get -6 and the next -7. A null
        // item throws at ToLowerInvariant before this point.
        var id = --_nextId;
        _idsByName.Add(itemLower, id);
        return id;
    }

    private static int NextCustomEnumId()
    {
        return (int)(Enum.GetValues(typeof(CustomPropertyId)).Cast<CustomPropertyId>().Min());
    }
}
