/*
 * Concatenates each item's text at the given indentation plus a looked-up separator after every
 * item, the last included; an empty list gives an empty string.
 */
using System.Collections.Generic;

[VersionAttribute(1)]
[PayloadAttribute(0)]
internal sealed class ItemList : List<Item>
{
    public string JoinItems(int indentationWidth)
    {
        string value = string.Empty;

        foreach (Item item in this)
        {
            value = value + item.ssVal(indentationWidth) + ResourceStringLoader.LookupString(1372535064);
        }

        return value;
    }
}
