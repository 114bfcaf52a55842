using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TabbedWriter
{
    private readonly global::System.Text.StringBuilder builder;
    private string stash;
    private readonly List<string> lines;

    public TabbedWriter()
    {
        builder = new global::System.Text.StringBuilder();
        stash = string.Empty;
        lines = new List<string>();
    }

    public TabbedWriter AppendText(string value)
    {
        builder.Append(value).Append('\t');
        return this;
    }

    public TabbedWriter AppendFloat(float value)
    {
        // The float's raw bit pattern is written rather than its decimal text, so the value
        // round-trips exactly.
        int bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        AppendText(bits.ToString(StringTable.Get(1874178201)));
        return this;
    }

    public TabbedWriter AppendDouble(double value)
    {
        // Doubles are narrowed to float first, so precision beyond single is lost.
        return AppendFloat((float)value);
    }

    public TabbedWriter AppendInt(int value)
    {
        int bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        AppendText(bits.ToString(StringTable.Get(1874178201)));
        return this;
    }

    public TabbedWriter AppendUInt(uint value)
    {
        uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
        AppendText(bits.ToString(StringTable.Get(1874178201)));
        return this;
    }

    public TabbedWriter AppendUShort(ushort value)
    {
        ushort bits = BitConverter.ToUInt16(BitConverter.GetBytes(value), 0);
        AppendText(bits.ToString(StringTable.Get(1874178192)));
        return this;
    }

    public TabbedWriter AppendBool(bool value)
    {
        int num = (value ? 1 : 0);
        // Booleans are written as one of two fixed strings, chosen on 0 or 1.
        return AppendText((num == 0) ? StringTable.Get(1874084245) : StringTable.Get(1874084253));
    }

    public TabbedWriter AppendVector(Vector2 value)
    {
        AppendDouble(value.X);
        AppendDouble(value.Y);
        return this;
    }

    /// <summary>
    /// The six matrix values go in the order M11, M12, M21, M22, OffsetX, OffsetY; a reader must
    /// use the same order.
    /// </summary>
    public TabbedWriter AppendMatrix(Matrix2D value)
    {
        AppendDouble(value.GetM11());
        AppendDouble(value.GetM12());
        AppendDouble(value.GetM21());
        AppendDouble(value.GetM22());
        AppendDouble(value.GetOffsetX());
        AppendDouble(value.GetOffsetY());
        return this;
    }

    public TabbedWriter AppendBytes(byte[] value)
    {
        AppendText(Convert.ToBase64String(value));
        return this;
    }

    private TabbedWriter AppendItems<T1>(List<T1> items, Func<T1, TabbedWriter> appendItem)
    {
        // Every list is prefixed with its element count so a reader knows how many values follow;
        // nested lists repeat this at each level.
        int num = items.Count;
        T1 current = default(T1);
        AppendInt(num);
        foreach (T1 item in items)
        {
            current = item;
            appendItem(current);
        }
        return this;
    }

    public TabbedWriter AppendList(List<Vector2> items)
    {
        return AppendItems(items, AppendVector);
    }

    public TabbedWriter AppendList(List<string> items)
    {
        return AppendItems(items, AppendText);
    }

    public TabbedWriter AppendList(List<uint> items)
    {
        return AppendItems(items, AppendUInt);
    }

    public TabbedWriter AppendList(List<ushort> items)
    {
        return AppendItems(items, AppendUShort);
    }

    public TabbedWriter AppendList(List<int> items)
    {
        return AppendItems(items, AppendInt);
    }

    private TabbedWriter AppendPairs<T1, T2>(Dictionary<T1, T2> pairs, Func<T1, TabbedWriter> appendKey, Func<T2, TabbedWriter> appendValue)
    {
        // The count written is the number of values, two per pair, so a map of 3 pairs is prefixed
        // with 6.
        int num = pairs.Count * 2;
        KeyValuePair<T1, T2> keyValuePair = default(KeyValuePair<T1, T2>);
        AppendInt(num);
        foreach (KeyValuePair<T1, T2> item in pairs)
        {
            keyValuePair = item;
            appendKey(keyValuePair.Key);
            appendValue(keyValuePair.Value);
        }
        return this;
    }

    public TabbedWriter AppendMap(Dictionary<string, string> pairs)
    {
        return AppendPairs(pairs, AppendText, AppendText);
    }

    public TabbedWriter AppendList(List<List<int>> items)
    {
        return AppendItems(items, AppendList);
    }

    public TabbedWriter AppendList(List<List<Vector2>> items)
    {
        return AppendItems(items, AppendList);
    }

    public TabbedWriter AppendList(List<List<List<Vector2>>> items)
    {
        return AppendItems(items, AppendList);
    }

    public TabbedWriter EndLine()
    {
        // Only the tab left by the last AppendText is removed, so trailing empty fields stay;
        // InsertLine does not trim, so lines it adds keep that tab.
        lines.Add(builder.Length > 0 && builder[builder.Length - 1] == '\t' ? builder.ToString(0, builder.Length - 1) : builder.ToString());
        builder.Clear();
        return this;
    }

    public TabbedWriter InsertLine(int index)
    {
        lines.Insert(index, builder.ToString());
        builder.Clear();
        return this;
    }

    public List<string> GetLines()
    {
        return lines;
    }

    /// <summary>
    /// Stash keeps only one pending line; a second Stash overwrites the first, and Restore empties
    /// the stash after putting it back.
    /// </summary>
    public TabbedWriter Stash()
    {
        stash = builder.ToString();
        builder.Clear();
        return this;
    }

    public TabbedWriter Restore()
    {
        builder.Clear();
        builder.Append(stash);
        stash = string.Empty;
        return this;
    }

    public TabbedWriter Reset()
    {
        builder.Clear();
        return this;
    }

    public void FilterLines()
    {
        // Lines matching any of the listed patterns are removed in place; the order of the rest is
        // kept.
        List<string> collection = (from x in lines
                                   where !x.Contains(StringTable.Get(1874178248)) && !x.StartsWith(StringTable.Get(1874178300)) && !x.StartsWith(StringTable.Get(1874178288)) && !x.StartsWith(StringTable.Get(1874178276))
                                   select x).ToList();
        lines.Clear();
        lines.AddRange(collection);
    }
}
