/// <summary>
/// Ref extensions over InlineList: Append and SetLength write back the list returned by Add and
/// RemoveAt, and Normalize calls Clear on it.
/// </summary>
internal static class ListExtensions
{
    public static void Append<T>(this ref InlineList<T> list, T item)
    {
        list = list.Add(item);
    }

    public static void SetLength<T>(this ref InlineList<T> list, int index)
    {
        list = list.RemoveAt(index);
    }

    public static void Normalize<T>(this ref InlineList<T> list)
    {
        InlineList<T>.Clear(ref list);
    }
}
