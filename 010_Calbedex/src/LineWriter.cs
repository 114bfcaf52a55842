/*
 * Builds tab-separated text lines one field at a time. Each Write call appends one or more fields
 * to a pending buffer, each followed by a tab, and EndLine moves the buffer into the line list.
 * Numbers are written as integers, and floats are written by their raw bit pattern. Lists are
 * written as a count followed by their items, recursing into nested lists. Save and Restore set
 * aside a half-built line while another is written, and FilterLines prunes the finished lines in
 * place.
 */
using Point2 = Vector2;
using StyleSettings = Matrix2D;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class LineWriter
{
	private readonly StringBuilder buffer = new StringBuilder();

	private string savedBuffer = string.Empty;

	private readonly List<string> lines = new List<string>();

	public LineWriter Write(string e)
	{
		buffer.Append(e).Append('	');
		return this;
	}

	public LineWriter Write(float e)
	{
		// Reinterprets the float's four bytes as an int, so 1.0f becomes 0x3F800000 before
		// formatting rather than 1.
		int num = BitConverter.ToInt32(BitConverter.GetBytes(e), 0);
		Write(num.ToString(ResourceStrings.pjw(-833907382)));
		return this;
	}

	public LineWriter Write(double e)
	{
		// Narrowed to float first, so any precision beyond single precision is lost before the
		// bits are written.
		Write((float)e);
		return this;
	}

	public LineWriter Write(int e)
	{
		// The byte round-trip leaves the value unchanged, so ints are formatted the same way as
		// float bit patterns.
		int num = BitConverter.ToInt32(BitConverter.GetBytes(e), 0);
		Write(num.ToString(ResourceStrings.pjw(-833907382)));
		return this;
	}

	public LineWriter Write(uint e)
	{
		uint num = BitConverter.ToUInt32(BitConverter.GetBytes(e), 0);
		Write(num.ToString(ResourceStrings.pjw(-833907382)));
		return this;
	}

	public LineWriter Write(ushort e)
	{
		ushort num = BitConverter.ToUInt16(BitConverter.GetBytes(e), 0);
		Write(num.ToString(ResourceStrings.pjw(-833907391)));
		return this;
	}

	public LineWriter Write(bool e)
	{
		Write(e ? ResourceStrings.pjw(-833985483) : ResourceStrings.pjw(-833985523));
		return this;
	}

	public LineWriter Write(Point2 e)
	{
		// Writes X and then Y, each as its own field through the numeric overloads.
		Write(e.X);
		Write(e.Y);
		return this;
	}

	public LineWriter Write(StyleSettings e)
	{
		Write(e.GetM11());
		Write(e.GetM12());
		Write(e.GetM21());
		Write(e.GetM22());
		Write(e.GetOffsetX());
		Write(e.GetOffsetY());
		return this;
	}

	public LineWriter Write(byte[] e)
	{
		string value = Convert.ToBase64String(e);
		Write(value);
		return this;
	}

	private LineWriter WriteList<T>(List<T> e, Func<T, LineWriter> o)
	{
		T arg = default(T);
		// The count comes first so a reader knows how many items follow. For [[1,2],[3]] the
		// fields are 2, 2, 1, 2, 1, 3.
		Write(e.Count);
		foreach (T item in e)
		{
			arg = item;
			o(arg);
		}
		return this;
	}

	public LineWriter Write(List<Point2> e)
	{
		return WriteList(e, Write);
	}

	public LineWriter Write(List<string> e)
	{
		return WriteList(e, Write);
	}

	public LineWriter Write(List<uint> e)
	{
		return WriteList(e, Write);
	}

	public LineWriter Write(List<ushort> e)
	{
		return WriteList(e, Write);
	}

	public LineWriter Write(List<int> e)
	{
		return WriteList(e, Write);
	}

	private LineWriter WriteDictionary<T, U>(Dictionary<T, U> e, Func<T, LineWriter> o, Func<U, LineWriter> x)
	{
		KeyValuePair<T, U> keyValuePair = default(KeyValuePair<T, U>);
		// Counts fields, not entries. Each string key and each value is one field, so a dictionary
		// with 3 entries writes 6.
		Write(e.Count * 2);
		foreach (KeyValuePair<T, U> item in e)
		{
			keyValuePair = item;
			o(keyValuePair.Key);
			x(keyValuePair.Value);
		}
		return this;
	}

	public LineWriter Write(Dictionary<string, string> e)
	{
		return WriteDictionary(e, Write, Write);
	}

	public LineWriter Write(List<List<int>> e)
	{
		return WriteList(e, Write);
	}

	public LineWriter Write(List<List<Point2>> e)
	{
		return WriteList(e, Write);
	}

	public LineWriter Write(List<List<List<Point2>>> e)
	{
		return WriteList(e, Write);
	}

	public LineWriter EndLine()
	{
		// Only the tab left after the last field is removed; trailing empty fields and whitespace
		// inside fields are kept.
		lines.Add(buffer.Length > 0 && buffer[buffer.Length - 1] == '\t' ? buffer.ToString(0, buffer.Length - 1) : buffer.ToString());
		buffer.Clear();
		return this;
	}

	public LineWriter InsertLine(int e)
	{
		// Unlike EndLine, the buffer is inserted as is, with its trailing tab kept. e must be
		// between 0 and the line count, or List.Insert throws.
		lines.Insert(e, buffer.ToString());
		buffer.Clear();
		return this;
	}

	public List<string> GetLines()
	{
		// Returns the live list, so later EndLine or FilterLines calls show through it.
		return lines;
	}

	public LineWriter Save()
	{
		savedBuffer = buffer.ToString();
		buffer.Clear();
		return this;
	}

	public LineWriter Restore()
	{
		buffer.Clear();
		buffer.Append(savedBuffer);
		// Cleared so that a second Restore without a Save in between leaves an empty buffer.
		savedBuffer = string.Empty;
		return this;
	}

	public LineWriter ClearBuffer()
	{
		buffer.Clear();
		return this;
	}

	public void FilterLines()
	{
		// Keeps only the lines that lack one marker and start with none of three prefixes.
		// Rebuilding the same list object keeps references obtained from GetLines up to date.
		List<string> list = lines.Where((string e) => !e.Contains(ResourceStrings.pjw(-833907431)) && !e.StartsWith(ResourceStrings.pjw(-833907435)) && !e.StartsWith(ResourceStrings.pjw(-833907359)) && !e.StartsWith(ResourceStrings.pjw(-833907331))).ToList();
		lines.Clear();
		lines.AddRange(list);
	}
}
