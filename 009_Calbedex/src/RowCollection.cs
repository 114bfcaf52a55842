using System.Collections.Generic;

[ByteTag(1)]
[Payload(new byte[]
{
    0,
    1
})]
internal sealed class RowCollection : List<FormattedList>
{
    public RowCollection(int capacity) : base(capacity)
    {
    }

    // The separator is appended after every row, including the last, so the text ends with it; an
    // empty collection gives an empty string. The x argument is passed unchanged to each row's
    // FormatAll.
    public string ToDelimitedText(int x)
    {
        string text = string.Empty;
        foreach (FormattedList item in this)
        {
            text = text + item.FormatAll(x) + StringTable.Get(1874120541);
        }
        return text;
    }
}
