/*
 * Single method that yields a result of type T asynchronously as a Task.
 */
using System.Threading.Tasks;

internal interface IAsyncSource<T>
{
    Task<T> GetResultAsync();
}
