/// <summary>
/// Returns an IValueSource&lt;T&gt; enumerator and also exposes auth context through
/// IAuthContextProvider.
/// </summary>
internal interface IEnumerableSource<T> : IAuthContextProvider
{
    IValueSource<T> GetEnumerator();
}
