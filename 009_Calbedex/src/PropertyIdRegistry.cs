/*
 * Gives property names stable integer ids, ignoring case, counting down from just below the lowest
 * CustomPropertyId value.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;

internal static class PropertyIdRegistry
{
	private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

	private static int nextId = GetLowestPropertyId();

	public static int ResolveId(string name)
	{
		string text = name.ToLowerInvariant();
		if (ids.TryGetValue(text, out var value))
		{
			return value;
		}
		int num;
		// If the lowest value were 5, the first new name would get 4 and the next 3; a repeated
		// name returns its stored id.
		ids.Add(text, num = nextId - 1);
		nextId = num;
		return num;
	}

	private static int GetLowestPropertyId()
	{
		return (int)System.Linq.Enumerable.Min<CustomPropertyId>(System.Linq.Enumerable.Cast<CustomPropertyId>(System.Enum.GetValues(typeof(CustomPropertyId))));
	}
}
