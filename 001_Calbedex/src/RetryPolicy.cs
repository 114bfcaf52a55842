/*
 * Runs an async call again when it throws a shard discovery API exception with a transient status;
 * other exceptions propagate at once, and the last transient one is rethrown.
 */
using System;
using System.Threading.Tasks;

internal sealed class RetryPolicy
{
    public RetryPolicy(int jitterMs = 1000, int maxRetries = 3)
    {
        this.jitterMs = jitterMs;
        this.maxRetries = maxRetries;
    }

    public async Task<T> ExecuteWithRetry<T>(Func<Task<T>> call)
    {
        var lasterr = default(Calbedex.ShardDiscoveryService.ShardDiscoveryApiException);
        // maxRetries counts total attempts: with the default of 3, a call that fails with 503
        // every time runs three times.
        for (var i = 0; i < this.maxRetries; i++)
        {
            try
            {
                return await call();
            }
            catch (Calbedex.ShardDiscoveryService.ShardDiscoveryApiException ex) when (IsTransient(ex)) { lasterr = ex; }
        }

        throw lasterr;
    }

    private static bool IsTransient(Calbedex.ShardDiscoveryService.ShardDiscoveryApiException e)
    {
        var status = e.StatusCode;
        // Only 429, 503 and 504 pass the catch filter; any other status escapes on the first
        // attempt.
        return status == 429 || status == 503 || status == 504;
    }

    private readonly Random random = new Random();
    private int jitterMs;
    private int maxRetries;
}
