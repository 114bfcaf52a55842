/*
 * Produces a TResult asynchronously through one task-returning method.
 */
using System.Threading.Tasks;

internal interface IAsyncResultSource<TResult>
{
    Task<TResult> GetResultAsync();
}
