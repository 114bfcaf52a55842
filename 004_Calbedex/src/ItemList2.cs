/*
 * Appends a separator after every item, the last included; an empty list gives an empty string.
 */
using System.Collections.Generic;

internal sealed class ItemList2 : List<ItemList>
{
    public override string ToString()
    {
        string text = string.Empty;

        foreach (ItemList item in this)
        {
            text = text + item.ToString() + StringTable.qlt(-1170372179);
        }

        return text;
    }
}
