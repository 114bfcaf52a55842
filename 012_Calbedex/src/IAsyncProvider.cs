internal interface IAsyncProvider<T>
{
    Task<T> GetAsync();
}
