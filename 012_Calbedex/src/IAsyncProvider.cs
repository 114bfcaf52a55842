/*
 * Supplies a value of T asynchronously through a single Task-returning call.
 */
using System.Threading.Tasks;
internal interface IAsyncProvider<T>
{
    Task<T> GetAsync();
}
