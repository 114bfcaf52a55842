/*
 * List of item lists whose text is each item followed by a fixed separator, so an empty list gives
 * an empty string.
 */
using System.Collections.Generic;

internal sealed class JoinedItemList : List<ItemList>
{
  public JoinedItemList(int capacity) : base(capacity)
  {
  }

  public override string ToString()
  {
    string text = string.Empty;
    foreach (ItemList match in this)
    {
      text = $"{text}{match}{StringTable.GetString(1874120541)}";
    }
    return text;
  }
}
