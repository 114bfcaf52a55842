/*
 * Builds tab-separated text lines one field at a time. Each Append method writes one or more
 * fields into the current line, each followed by a tab. Numbers use resource-supplied format
 * strings, and lists and dictionaries are prefixed by a count. EndLine or InsertLine moves the
 * current line into the line list. Stash and Restore set one pending line aside, and FilterLines
 * drops lines that match resource-defined markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class TabDelimitedWriter
{
	private readonly StringBuilder current = new StringBuilder();

	private string previous = string.Empty;

	private readonly List<string> lines = new List<string>();

	public TabDelimitedWriter()
	{
	}

	public TabDelimitedWriter Append4(string s)
	{
		current.Append(s).Append('\t');
		return this;
	}

	public TabDelimitedWriter Append7(float value)
	{
		// The float's bit pattern is written as an int rather than its decimal value; 1.0f becomes
		// 1065353216 before formatting.
		int num = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
		string s = num.ToString(ResourceStrings.Get(1900342700));
		Append4(s);
		return this;
	}

	public TabDelimitedWriter Append8(double value)
	{
		// Narrowing to float drops any precision beyond single precision before the bits are
		// written.
		Append7((float)value);
		return this;
	}

	public TabDelimitedWriter Append6(int value)
	{
		// The byte round trip leaves an int unchanged, so this only applies the same format used
		// for floats.
		int num = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
		string s = num.ToString(ResourceStrings.Get(1900342700));
		Append4(s);
		return this;
	}

	public TabDelimitedWriter Append3(uint value)
	{
		uint num = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
		string s = num.ToString(ResourceStrings.Get(1900342700));
		Append4(s);
		return this;
	}

	public TabDelimitedWriter Append2(ushort value)
	{
		ushort num = BitConverter.ToUInt16(BitConverter.GetBytes(value), 0);
		// A ushort uses a different format string from the 32-bit values.
		string s = num.ToString(ResourceStrings.Get(1900342693));
		Append4(s);
		return this;
	}

	public TabDelimitedWriter Append11(bool value)
	{
		Append4(value ? ResourceStrings.Get(1900354728) : ResourceStrings.Get(1900354720));
		return this;
	}

	public TabDelimitedWriter Append9(GeoPoint point)
	{
		Append8(point.X);
		Append8(point.Y);
		return this;
	}

	public TabDelimitedWriter Append5(ShapeData shape)
	{
		// Each of the six parts is a list, so each one writes its own count first.
		Append12(shape.GetPart1());
		Append12(shape.GetPart2());
		Append12(shape.GetPart3());
		Append12(shape.GetPart4());
		Append12(shape.GetPart5());
		Append12(shape.GetPart6());
		return this;
	}

	public TabDelimitedWriter Append10(byte[] data)
	{
		// Convert.ToBase64String throws ArgumentNullException for null data.
		string s = Convert.ToBase64String(data);
		Append4(s);
		return this;
	}

	private TabDelimitedWriter addList<T>(List<T> values, Func<T, TabDelimitedWriter> addFunc)
	{
		// The count comes first so a reader knows how many fields follow; [[1,2],[3]] writes 2, 2,
		// 1, 2, 1, 3.
		Append6(values.Count);
		foreach (T value in values)
		{
			addFunc(value);
		}
		return this;
	}

	public TabDelimitedWriter Append12(List<GeoPoint> points)
	{
		return addList(points, Append9);
	}

	public TabDelimitedWriter Append12(List<string> strings)
	{
		return addList(strings, Append4);
	}

	public TabDelimitedWriter Append12(List<uint> uints)
	{
		return addList(uints, Append3);
	}

	public TabDelimitedWriter Append12(List<ushort> ushorts)
	{
		return addList(ushorts, Append2);
	}

	public TabDelimitedWriter Append12(List<int> ints)
	{
		return addList(ints, Append6);
	}

	private TabDelimitedWriter addDict<T, U>(Dictionary<T, U> dict, Func<T, TabDelimitedWriter> addT, Func<U, TabDelimitedWriter> addU)
	{
		// The count covers fields, not pairs, so {"a":"b"} writes 2, a, b.
		Append6(dict.Count * 2);
		foreach (KeyValuePair<T, U> item in dict)
		{
			addT(item.Key);
			addU(item.Value);
		}
		return this;
	}

	public TabDelimitedWriter Append13(Dictionary<string, string> strings)
	{
		return addDict(strings, Append4, Append4);
	}

	public TabDelimitedWriter Append12(List<List<int>> intListList)
	{
		return addList(intListList, Append12);
	}

	public TabDelimitedWriter Append12(List<List<GeoPoint>> pointListList)
	{
		return addList(pointListList, Append12);
	}

	public TabDelimitedWriter Append12(List<List<List<GeoPoint>>> pointListListList)
	{
		return addList(pointListListList, Append12);
	}

	/// <summary>
	/// Append4("a").Append4("b").EndLine() stores "a\tb".
	/// </summary>
	public TabDelimitedWriter EndLine()
	{
		// Only the tab left after the last field is removed; trailing empty fields and whitespace
		// inside fields are kept.
		lines.Add(current.Length > 0 && current[current.Length - 1] == '\t' ? current.ToString(0, current.Length - 1) : current.ToString());
		current.Clear();
		return this;
	}

	public TabDelimitedWriter InsertLine(int index)
	{
		// Unlike EndLine, this keeps the trailing tab, and the index must lie between 0 and the
		// current line count.
		lines.Insert(index, current.ToString());
		current.Clear();
		return this;
	}

	public List<string> GetLines()
	{
		// Returns the live list, so later EndLine or FilterLines calls change what the caller
		// holds.
		return lines;
	}

	public TabDelimitedWriter Stash()
	{
		// Only one line can be stashed; a second Stash overwrites the first.
		previous = current.ToString();
		current.Clear();
		return this;
	}

	public TabDelimitedWriter Restore()
	{
		// The stash is emptied here, so a second Restore leaves an empty current line.
		current.Clear().Append(previous);
		previous = string.Empty;
		return this;
	}

	public TabDelimitedWriter Reset()
	{
		current.Clear();
		return this;
	}

	public void FilterLines()
	{
		// A line is kept only if it lacks one marker and starts with none of three others; the
		// list is rebuilt in place.
		List<string> collection = lines.Where((string s) => !s.Contains(ResourceStrings.Get(1900342781)) && !s.StartsWith(ResourceStrings.Get(1900342729)) && !s.StartsWith(ResourceStrings.Get(1900342725)) && !s.StartsWith(ResourceStrings.Get(1900342737))).ToList();
		lines.Clear();
		lines.AddRange(collection);
	}
}
