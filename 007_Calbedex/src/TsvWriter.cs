/*
 * Builds tab-separated text one line at a time. Each Write overload appends one or more fields,
 * each followed by a tab, to a line buffer. EndLine or InsertLine moves the buffer into the list
 * of finished lines and clears it. Numbers are written as formatted integers, and collections are
 * written as a count field followed by their items. Stash and Restore keep one pending line aside,
 * and FilterLines removes lines that match looked-up strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class TsvWriter
{
    private readonly StringBuilder currentLine = new StringBuilder();

    /// <summary>
    /// Holds at most one line; a second Stash overwrites it, and Restore sets it back to empty.
    /// </summary>
    private string stashedLine = string.Empty;

    private readonly List<string> lines = new List<string>();

    public TsvWriter()
    {
    }

    /// <summary>
    /// Every field, including the last, is followed by a tab; EndLine removes that final tab.
    /// </summary>
    public TsvWriter Write(string value)
    {
        currentLine.Append(value).Append('\t');
        return this;
    }

    public TsvWriter Write(float value)
    {
        // The float's raw IEEE bits are read as an int, so the text encodes the bit pattern rather
        // than a decimal value.
        int bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        string text = bits.ToString(ResourceStringLoader.LookupString(1372472907));
        Write(text);
        return this;
    }

    public TsvWriter Write(double value)
    {
        // Narrowing to float drops double precision before the bits are written.
        Write((float)value);
        return this;
    }

    public TsvWriter Write(int value)
    {
        // The byte round trip returns the same int, so this formats the value with the same
        // looked-up format as the float overload.
        int bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        string text = bits.ToString(ResourceStringLoader.LookupString(1372472907));
        Write(text);
        return this;
    }

    public TsvWriter Write(uint value)
    {
        uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
        string text = bits.ToString(ResourceStringLoader.LookupString(1372472907));
        Write(text);
        return this;
    }

    public TsvWriter Write(ushort value)
    {
        ushort bits = BitConverter.ToUInt16(BitConverter.GetBytes(value), 0);
        // ushort uses a different looked-up format id than the 32-bit overloads.
        string text = bits.ToString(ResourceStringLoader.LookupString(1372472882));
        Write(text);
        return this;
    }

    public TsvWriter Write(bool value)
    {
        string text = value
            ? ResourceStringLoader.LookupString(1372567533)
            : ResourceStringLoader.LookupString(1372567509);
        Write(text);
        return this;
    }

    public TsvWriter Write(Vector2 value)
    {
        Write(value.X);
        Write(value.Y);
        return this;
    }

    public TsvWriter Write(AffineTransform value)
    {
        Write(value.GetM11());
        Write(value.GetM12());
        Write(value.GetM21());
        Write(value.GetM22());
        Write(value.GetOffsetX());
        Write(value.GetOffsetY());
        return this;
    }

    /// <summary>
    /// Base64 output contains no tab characters, so the bytes stay in one field.
    /// </summary>
    public TsvWriter Write(byte[] value)
    {
        string encoded = Convert.ToBase64String(value);
        Write(encoded);
        return this;
    }

    /// <summary>
    /// The count field comes first so a reader knows how many items follow; nested lists repeat
    /// this, e.g. [[1,2],[]] gives fields 2, 2, 1, 2, 0.
    /// </summary>
    private TsvWriter WriteList<T>(List<T> items, Func<T, TsvWriter> writeItem)
    {
        Write(items.Count);
        foreach (T item in items)
        {
            writeItem(item);
        }
        return this;
    }

    public TsvWriter Write(List<Vector2> values)
    {
        return WriteList<Vector2>(values, new Func<Vector2, TsvWriter>(Write));
    }

    public TsvWriter Write(List<string> values)
    {
        return WriteList<string>(values, new Func<string, TsvWriter>(Write));
    }

    public TsvWriter Write(List<uint> values)
    {
        return WriteList<uint>(values, new Func<uint, TsvWriter>(Write));
    }

    public TsvWriter Write(List<ushort> values)
    {
        return WriteList<ushort>(values, new Func<ushort, TsvWriter>(Write));
    }

    public TsvWriter Write(List<int> values)
    {
        return WriteList<int>(values, new Func<int, TsvWriter>(Write));
    }

    private TsvWriter WriteDictionary<TKey, TValue>(Dictionary<TKey, TValue> items, Func<TKey, TsvWriter> writeKey, Func<TValue, TsvWriter> writeValue)
    {
        // The count field is the number of fields that follow, not the number of pairs: 3 pairs
        // write 6, then key and value alternate in the dictionary's enumeration order.
        Write(items.Count * 2);
        foreach (KeyValuePair<TKey, TValue> pair in items)
        {
            writeKey(pair.Key);
            writeValue(pair.Value);
        }
        return this;
    }

    public TsvWriter Write(Dictionary<string, string> values)
    {
        return WriteDictionary<string, string>(values, new Func<string, TsvWriter>(Write), new Func<string, TsvWriter>(Write));
    }

    public TsvWriter Write(List<List<int>> values)
    {
        return WriteList<List<int>>(values, new Func<List<int>, TsvWriter>(Write));
    }

    public TsvWriter Write(List<List<Vector2>> values)
    {
        return WriteList<List<Vector2>>(values, new Func<List<Vector2>, TsvWriter>(Write));
    }

    public TsvWriter Write(List<List<List<Vector2>>> values)
    {
        return WriteList<List<List<Vector2>>>(values, new Func<List<List<Vector2>>, TsvWriter>(Write));
    }

    public TsvWriter EndLine()
    {
        // Only the tab left after the last field is removed; trailing empty fields and whitespace
        // inside fields are kept.
        lines.Add(currentLine.Length > 0 && currentLine[currentLine.Length - 1] == '\t' ? currentLine.ToString(0, currentLine.Length - 1) : currentLine.ToString());
        currentLine.Clear();
        return this;
    }

    /// <summary>
    /// Unlike EndLine, this keeps any trailing tab, and it places the line at index rather than at
    /// the end.
    /// </summary>
    public TsvWriter InsertLine(int index)
    {
        lines.Insert(index, currentLine.ToString());
        currentLine.Clear();
        return this;
    }

    public List<string> GetLines()
    {
        // Returns the live list, so changes made by the caller change this writer's lines.
        return lines;
    }

    public TsvWriter Stash()
    {
        stashedLine = currentLine.ToString();
        currentLine.Clear();
        return this;
    }

    /// <summary>
    /// Replaces whatever is in the buffer, so unsaved fields written since Stash are lost.
    /// </summary>
    public TsvWriter Restore()
    {
        currentLine.Clear();
        currentLine.Append(stashedLine);
        stashedLine = string.Empty;
        return this;
    }

    /// <summary>
    /// Clears only the current buffer; finished lines and the stash are kept.
    /// </summary>
    public TsvWriter Reset()
    {
        currentLine.Clear();
        return this;
    }

    public void FilterLines()
    {
        // Drops any line that contains one looked-up string or starts with any of three others,
        // keeping the order of the remaining lines.
        List<string> kept = lines.Where(delegate (string line)
        {
            if (line.Contains(ResourceStringLoader.LookupString(1372472954)) || line.StartsWith(ResourceStringLoader.LookupString(1372472934)) || line.StartsWith(ResourceStringLoader.LookupString(1372472914)))
            {
                return false;
            }
            return !line.StartsWith(ResourceStringLoader.LookupString(1372472926));
        }).ToList<string>();
        lines.Clear();
        lines.AddRange(kept);
    }
}
