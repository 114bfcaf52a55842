/*
 * Assigns each custom property name a stable integer id, counting down from just below the
 * smallest CustomPropertyId value so new ids never equal an enum member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;

internal static class CustomPropertyIdMap
{
    private static readonly Dictionary<string, int> NameToIndex = new Dictionary<string, int>();
    private static int _iIndex = GetMinValue();
    public static int GetOrAddId(string sName)
    {
        // Lowercasing makes lookups case-insensitive, so Width and WIDTH get the same id.
        string key = sName.ToLowerInvariant();
        if (NameToIndex.TryGetValue(key, out int index))
        {
            return index;
        }

        int iIndex = _iIndex - 1;
        index = iIndex;
        _iIndex = iIndex;
        NameToIndex.Add(key, index);
        return index;
    }
    private static int GetMinValue()
       => Convert.ToInt32(Enum.GetValues(typeof(CustomPropertyId)).Cast<CustomPropertyId>().Min());
}
