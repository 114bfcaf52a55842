/*
 * Declares a marker kind whose validity check returns false, two in-place List helpers, a
 * read-only value grouping a point with two element nodes, and a request carrying a project ID
 * with its file records. These types share no state and need no call order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Element = Autodesk.Revit.DB.Element;

// ─────────────────────────────────────────────────────────────────────────────


// ─────────────────────────────────────────────────────────────────────────────

internal sealed class FlagProvider : Marker
{
	public override string KindName() => StringTable.kjf(1874176799);
	public override bool IsValid() => false;
}




internal static class ListExtensions
{
	/// <summary>
	/// Rotates the item at index to the front and shifts the items before it up by one, keeping
	/// their order; [a,b,c,d] with index 2 becomes [c,a,b,d]. An out-of-range index throws on the
	/// first read, before anything changes.
	/// </summary>
	public static void MoveToFront<T>(this List<T> list, int index)
	{
		T h = list[index];

		// Walking downward reads each slot before it is overwritten.
		for (int i = index; i > 0; i--)
			list[i] = list[i - 1];

		list[0] = h;
	}

	/// <summary>
	/// Equal indices leave the list unchanged.
	/// </summary>
	public static void SwapItems<T>(this List<T> list, int indexA, int indexB)
	{
		T h = list[indexA];

		list[indexA] = list[indexB];
		list[indexB] = h;
	}
}

/// <summary>
/// Being a readonly struct, copies of it are taken by value.
/// </summary>
internal readonly struct SourceEntry
{
	public readonly IntPoint Source;
	public readonly ElementNode2 Primary;
	public readonly ElementNode2 Secondary;

	public SourceEntry(IntPoint source, ElementNode2 primary, ElementNode2 secondary)
	{
		Source = source;
		Primary = primary;
		Secondary = secondary;
	}
}

// ─────────────────────────────────────────────────────────────────────────────

internal sealed class FileBatchRequest : EntityBase<ValidationCollector>
{
	public long ProjectID { get; set; }
	public List<FileRecord> Files { get; set; }
}


// ─────────────────────────────────────────────────────────────────────────────

