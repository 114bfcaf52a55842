/*
 * Hands out a stable integer for each property name, ignoring case. Ids count down from the
 * smallest CustomPropertyId value, so every new id sits below all enum members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;

internal static class PropertyIdIndex
{
	private static readonly Dictionary<string, int> nameMapping = new Dictionary<string, int>();

	private static int nextId = GetCustomPropertyIdUpperBound();

	public static int GetIndex(string propertyName)
	{
		string key = propertyName.ToLowerInvariant();
		if (nameMapping.TryGetValue(key, out var value))
		{
			return value;
		}
		// Pre-decrement: if the smallest member were -5, the first new name would get -6 and the
		// next -7.
		int result = --nextId;
		nameMapping.Add(key, result);
		return result;
	}

	private static int GetCustomPropertyIdUpperBound()
	{
		return (int)Enum.GetValues(typeof(CustomPropertyId)).Cast<CustomPropertyId>().Min();
	}
}
