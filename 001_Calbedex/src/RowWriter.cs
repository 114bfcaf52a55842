/*
 * Accumulates tab-separated text rows field by field: each Append call adds a value and a tab to
 * the row in progress, and EndRow or InsertRow moves that row into the row list. Numbers are
 * written as formatted bit patterns, and collections as a count followed by their items. A
 * one-slot stash lets a partly built row be set aside and resumed later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class RowWriter
{
    private readonly StringBuilder current = new StringBuilder();

    /// <summary>
    /// Holds one row at a time; a second Stash before Restore overwrites it.
    /// </summary>
    private string stash = string.Empty;

    private readonly List<string> rows = new List<string>();

    public RowWriter()
	{
	}

	public RowWriter Append4(string value)
	{
		current.Append(value).Append('\t');
		return this;
	}

	public RowWriter Append6(float value)
	{
		// The float's bits are reinterpreted as an int and that integer is formatted, so the text
		// keeps the exact bits rather than a decimal rendering.
		var bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
		var s = bits.ToString(StringResolver.Resolve(539555466));
		Append4(s);
		return this;
	}

	public RowWriter Append7(double value)
	{
		// Narrowing to float drops any precision beyond single precision before the bits are
		// written.
		Append6((float) value);
		return this;
	}

	public RowWriter Append5(int value)
	{
		var bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
		var s = bits.ToString(StringResolver.Resolve(539555466));
		Append4(s);
		return this;
	}

	public RowWriter Append3(uint value)
	{
		var bits = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
		var s = bits.ToString(StringResolver.Resolve(539555466));
		Append4(s);
		return this;
	}

	public RowWriter Append2(ushort value)
	{
		var bits = BitConverter.ToUInt16(BitConverter.GetBytes(value), 0);
		var s = bits.ToString(StringResolver.Resolve(539555457));
		Append4(s);
		return this;
	}

	public RowWriter Append10(bool value)
	{
		Append4(value ? StringResolver.Resolve(539619973) : StringResolver.Resolve(539619734));
		return this;
	}

	public RowWriter Append8(Point2D value)
	{
		Append7(value.X);
		Append7(value.Y);
		return this;
	}

	public RowWriter Append11(Bounds3 value)
	{
		Append7(value.GetM11());
		Append7(value.GetM12());
		Append7(value.GetM21());
		Append7(value.GetM22());
		Append7(value.GetOffsetX());
		Append7(value.GetOffsetY());
		return this;
	}

	public RowWriter Append9(byte[] value)
	{
		var encoded = Convert.ToBase64String(value);
		Append4(encoded);
		return this;
	}

	private RowWriter AppendList<T>(List<T> items, Func<T, RowWriter> append)
	{
		// The count comes first so a reader knows how many items follow; nested lists repeat this
		// at each level, so {{5},{6,7}} writes 2, 1, 5, 2, 6, 7.
		Append5(items.Count);
		foreach (T item in items) append.Invoke(item);
		return this;
	}

	public RowWriter Append12(List<Point2D> value)
	{
		return AppendList(value, Append8);
	}

	public RowWriter Append12(List<string> value)
	{
		return AppendList(value, Append4);
	}

	public RowWriter Append12(List<uint> value)
	{
		return AppendList(value, Append3);
	}

	public RowWriter Append12(List<ushort> value)
	{
		return AppendList(value, Append2);
	}

	public RowWriter Append12(List<int> value)
	{
		return AppendList(value, Append5);
	}

	private RowWriter AppendPairs<T, U>(Dictionary<T, U> items, Func<T, RowWriter> appendKey, Func<U, RowWriter> appendValue)
	{
		// Counts fields, not entries: three pairs write 6, then keys and values alternate.
		Append5(items.Count * 2);
		foreach (var pair in items)
		{
			appendKey.Invoke(pair.Key);
			appendValue.Invoke(pair.Value);
		}

		return this;
	}

	public RowWriter Append13(Dictionary<string, string> value)
	{
		return AppendPairs(value, Append4, Append4);
	}

	public RowWriter Append12(List<List<int>> value)
	{
		return AppendList(value, Append12);
	}

	public RowWriter Append12(List<List<Point2D>> value)
	{
		return AppendList(value, Append12);
	}

	public RowWriter Append12(List<List<List<Point2D>>> value)
	{
		return AppendList(value, Append12);
	}

	public RowWriter EndRow()
	{
		// Only the tab left after the last field is removed; trailing empty fields and whitespace
		// inside fields are kept.
		rows.Add(current.Length > 0 && current[current.Length - 1] == '\t' ? current.ToString(0, current.Length - 1) : current.ToString());
		current.Clear();
		return this;
	}

	public RowWriter InsertRow(int index)
	{
		// Unlike EndRow, the text goes in as it stands, trailing tab included; index must lie
		// between 0 and the row count.
		rows.Insert(index, current.ToString());
		current.Clear();
		return this;
	}

	public List<string> GetRows()
	{
		// Returns the live list, so later changes made by the writer show through it.
		return rows;
	}

	public RowWriter Stash()
	{
		stash = current.ToString();
		current.Clear();
		return this;
	}

	public RowWriter Restore()
	{
		// Discards whatever the current row held before bringing the stashed text back and
		// emptying the stash.
		current.Clear();
		current.Append(stash);
		stash = string.Empty;
		return this;
	}

	public RowWriter Reset()
	{
		current.Clear();
		return this;
	}

	public void FilterRows()
	{
		// Drops rows that contain one marker or start with any of three others, keeping the
		// remaining rows in order.
		var list = rows.Where(row =>
			!row.Contains(StringResolver.Resolve(539555513)) && !row.StartsWith(StringResolver.Resolve(539555501)) &&
			!row.StartsWith(StringResolver.Resolve(539555489)) && !row.StartsWith(StringResolver.Resolve(539555477))).ToList();
		rows.Clear();
		rows.AddRange(list);
	}
}
