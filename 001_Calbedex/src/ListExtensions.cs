/*
 * Reorders List<T> items in place; an invalid index throws from the list's indexer.
 */
using System.Collections.Generic;

internal static class ListExtensions
{
	public static void MoveToFront<T>(this List<T> list, int index)
	{
		T item = list[index];
		// Copying backward keeps each predecessor intact: index 2 turns [a,b,c] into [c,a,b].
		for (int i = index; i > 0; i--)
		{
			list[i] = list[i - 1];
		}
		list[0] = item;
	}

	public static void Swap<T>(this List<T> list, int first, int second)
	{
		T item = list[first];
		list[first] = list[second];
		list[second] = item;
	}
}
