/// <summary>
/// Typed enumeration contract that extends IPageProvider and hands out an IValueSource&lt;T&gt;.
/// </summary>
internal interface ITypedEnumerable<T> : IPageProvider
{
    IValueSource<T> GetEnumerator();
}
