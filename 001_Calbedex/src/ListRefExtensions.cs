/// <summary>
/// Lets a ValueSequence variable change in place: each method calls the sequence's own operation
/// and stores the result back through the ref parameter. PushIndex removes the item at the given
/// index.
/// </summary>
internal static class ListRefExtensions
{
    public static void PushItem<T>(this ref ValueSequence<T> self, T t)
    {
        self = self.Add(t);
    }

    public static void PushIndex<T>(this ref ValueSequence<T> self, int count)
    {
        self = self.RemoveAt(count);
    }

    public static void ClearList<T>(this ref ValueSequence<T> self)
    {
        ValueSequence<T>.Clear(ref self);
    }
}
