/*
 * A list of item lists that joins one index across all of its rows into text.
 */
using System.Collections.Generic;

internal sealed class ValueList : List<ItemList>
{
    public string JoinValues(int index)
    {
        string text = string.Empty;
        foreach (ItemList item in this)
        {
            // A separator follows every item, including the last, so two rows "a" and "b" give
            // "a", separator, "b", separator; an empty list gives "".
            text = text + item.JoinItems(index) + ResourceStringLoader.LookupString(1372535153);
        }
        return text;
    }
}
