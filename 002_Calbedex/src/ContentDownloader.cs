/*
 * Downloads HTTP content through one shared HttpClient that sends a no-cache header and one extra
 * default header on every request. DownloadBatch starts every GET at once and returns a
 * manual-reset wait handle. The callback that finishes last hands the ordered byte streams to the
 * continuation and then sets the handle. The single-URI overload wraps the batch method.
 * DownloadStreamWithRetry streams a single resource and restarts itself after a one-second pause.
 * After Dispose the client is null, and every request method throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class ContentDownloader : IDisposable
{
    public int TimeoutMilliseconds = 10000;
    /// <summary>
    /// This one instance serves every request and CancelAll, so cancelling affects every download
    /// still in flight on this object.
    /// </summary>
    HttpClient client = new HttpClient() {
        DefaultRequestHeaders = { CacheControl = new CacheControlHeaderValue() { NoCache = true } }
    }; // Reuse HttpClient for sake of performance;

    public ContentDownloader()
    {
        // Adds one extra default header without header-format validation, so every request from
        // this client carries it.
        client.DefaultRequestHeaders.TryAddWithoutValidation(StringResolver.ResolveString(-1736913781), StringResolver.ResolveString(-1736913772));
    }

    public void Dispose()
    {
        client?.Dispose();
        // Clearing the field makes later calls hit the null checks and throw instead of using a
        // disposed client.
        client = null;
    }

    public void CancelAll()
    {
        if (client == null) {
            throw new Exception(StringResolver.ResolveString(-1736913692));
        }
        // Cancelled requests fail their tasks, so their callbacks report the cancellation through
        // errorContinuation.
        client.CancelPendingRequests();
    }

    /// <summary>
    /// An AggregateException is flattened, so callers taking InnerException receive its first leaf
    /// exception. Any other exception yields its inner exception if it has one, otherwise itself.
    /// </summary>
    private Exception ExtractException(Exception continuationException)
    {
        AggregateException aggregateException = continuationException as AggregateException;
        Exception innerException = aggregateException != null ?
            aggregateException.Flatten() :
            continuationException.InnerException ?? continuationException;
        return innerException;
    }

    public WaitHandle DownloadBatch(IEnumerable<string> uriStrings,
                                 bool disposeStreamAfterContinuation,
                                 Action<MemoryStream[]> continuation,
                                 Action<Exception> errorContinuation)
    {
        if (client == null) {
            throw new Exception(StringResolver.ResolveString(-1736913692));
        }
        // uriStrings is enumerated twice, once here and once by the loop, so it must produce the
        // same sequence both times.
        int totalRequests = uriStrings.Count();

        // Slots are filled by request position, so the array order matches the input order
        // whatever order the responses arrive in.
        MemoryStream[] streams = new MemoryStream[totalRequests];

        object threadSafeLock = new object();

        bool hasErrors = false;
        int requestCount = totalRequests;

        int curRequest = 0;

        // Manual reset keeps the handle signalled once set, so a caller that waits after
        // completion returns at once.
        EventWaitHandle notification =
            new EventWaitHandle(false, EventResetMode.ManualReset);

        foreach (var u in uriStrings) {
            // A fresh local per iteration gives each callback its own slot index. For three URIs
            // the indexes are 0, 1 and 2.
            int requestIndex = curRequest++;
            client.GetByteArrayAsync(u).ContinueWith(task =>
            {
                try {
                    if (task.Exception != null) {
                        throw ExtractException(task.Exception);
                    }

                    // After any failure, later successes skip building streams, because the
                    // continuation will not run.
                    if (!hasErrors) {
                        var data = task.Result;
                        streams[requestIndex] = new MemoryStream(data);
                    }
                } catch (Exception ex) {
                    lock (threadSafeLock) {
                        // The lock plus the flag ensure only the first failure reaches
                        // errorContinuation. Exceptions thrown by that callback are swallowed.
                        if (!hasErrors) {
                            // Abort everything and rethrow exception... no thanks
                            hasErrors = true;
                            try {
                                errorContinuation?.Invoke(ex.InnerException ?? ex);
                            } catch { }
                        }
                    }
                } finally {
                    // Interlocked.Decrement makes exactly one callback see zero. With three URIs
                    // the count goes 3, 2, 1, 0, and only the third completion runs the final
                    // step.
                    if (Interlocked.Decrement(ref requestCount) == 0) {
                        // All done
                        if (!hasErrors) {
                            try {
                                continuation(streams);
                            } catch (Exception ex) {
                                errorContinuation?.Invoke(ex.InnerException ?? ex);
                            }
                        }

                        // The handle is set only after the continuation or error callback has
                        // returned, so waiters observe a finished batch.
                        notification.Set();

                        // Without this flag the caller owns the streams and must dispose them.
                        if (disposeStreamAfterContinuation) {
                            foreach (var s in streams) {
                                s?.Dispose();
                            }
                        }
                    }
                }
            });
        }
        // With no URIs no callback ever runs, so the continuation receives an empty array
        // synchronously and the returned handle is already set.
        if (totalRequests == 0) {
            // No request will count down, so complete here.
            try {
                continuation(streams);
            } catch (Exception ex) {
                errorContinuation?.Invoke(ex.InnerException ?? ex);
            }
            notification.Set();
        }
        return notification;
    }

    public WaitHandle DownloadBatch(string uriString,
                                 bool disposeStreamAfterContinuation,
                                 Action<MemoryStream> continuation,
                                 Action<Exception> errorContinuation)
    {
        return DownloadBatch(new string[] { uriString },
                             disposeStreamAfterContinuation,
                             streams => continuation(streams[0]),
                             errorContinuation);
    }

    /// <summary>
    /// retriesRemaining counts extra attempts, so 2 allows up to three downloads. Each retry starts
    /// as a new call inside this continuation.
    /// </summary>
    public Task DownloadStreamWithRetry(string uriString, Action<Stream> continuation, Action<Exception> errorContinuation, int retriesRemaining)
    {
        if (client == null) {
            throw new Exception(StringResolver.ResolveString(-1736913692));
        }

        Task<Stream> request = client.GetStreamAsync(uriString);
        return request.ContinueWith(task =>
        {
            // A failed download is retryable. Once the continuation starts, only a
            // RetryableException re-enables retrying, and any other exception goes straight to
            // errorContinuation.
            bool canRetry = true;
            try {
                if (task.Exception != null) {
                    throw ExtractException(task.Exception);
                }

                Stream stream = task.Result;

                try {
                    canRetry = false;
                    continuation(stream);
                } catch (RetryableException) {
                    canRetry = true;
                    throw;
                } finally {
                    // The stream is disposed as soon as the continuation returns or throws, so the
                    // continuation must not keep it.
                    stream.Dispose();
                }
            } catch (Exception ex) {
                // Retry
                try {
                    if (retriesRemaining > 0 && canRetry) {
                        // Blocks the continuation's thread for one second before starting the next
                        // attempt.
                        Task.Delay(1000).Wait();
                        DownloadStreamWithRetry(uriString, continuation, errorContinuation, retriesRemaining - 1);
                    } else if (errorContinuation != null) {
                        errorContinuation(ex);
                    }
                } catch {
                    // Ignore this exception and end, exception should already have been passed on 
                    // to the error continuation delegate.
                }
            }
        });
    }
}
