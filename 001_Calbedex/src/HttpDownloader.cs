using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Helper class to perform asynchronous HTTP GET requests.
/// </summary>
internal sealed partial class HttpDownloader : IDisposable
{
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpDownloader"/> class.
    /// </summary>
    public HttpDownloader()
    {
        // TryAddWithoutValidation accepts the header value without parsing it and does not throw
        // on an invalid value.
        httpClient.DefaultRequestHeaders.TryAddWithoutValidation(
            StringResolver.Resolve(539554275), StringResolver.Resolve(539554258));
    }
    #endregion

    #region Public Fields

    /// <summary>
    /// Timeout in miliseconds for HTTP requests
    /// </summary>
    public int TimeoutMilliseconds = 10000;
    #endregion

    #region Private Fields

    /// <summary>
    /// Handle to http client
    /// </summary>
    private HttpClient httpClient = new System.Net.Http.HttpClient() {
        DefaultRequestHeaders = {
            CacheControl = new CacheControlHeaderValue () { NoCache = true },
        }
    };
    #endregion

    #region Public methods

    /// <summary>
    /// Dispose all native resources.
    /// </summary>
    public void Dispose()
    {
        // After disposal the client is null, and each download method throws before starting a
        // request.
        this.httpClient?.Dispose();
        this.httpClient = null;
    }

    /// <summary>
    /// Cancel all pending requests of the http client.
    /// </summary>
    public void CancelPendingRequests()
    {
        var instance = this;
        if (instance.httpClient == null) {
            // Calling this after Dispose raises a general Exception and not
            // ObjectDisposedException.
            throw (new Exception(
                StringResolver.Resolve(539554242)));
        }
        instance.httpClient.CancelPendingRequests();
    }

    /// <summary>
    /// Downloads all given URLs in parallel into memory streams.
    /// </summary>
    /// <param name="urls">URLs to download</param>
    /// <param name="disposeStreams">Dispose the streams after completion</param>
    /// <param name="onAllComplete">Action executed with all streams</param>
    /// <param name="onFailure">Action executed on the first error</param>
    /// <returns>Wait handle set upon completion of all the requests</returns>
    public WaitHandle DownloadAll(
        IEnumerable<string> urls,
        bool disposeStreams,
        Action<MemoryStream[]> onAllComplete,
        Action<Exception> onFailure)
    {
        // State is shared by every continuation in the batch, and Pending counts how many are
        // still outstanding.
        var ctx = new HttpDownloader.DownloadState();
        ctx.Owner = this;
        ctx.OnFailure = onFailure;
        ctx.OnAllComplete = onAllComplete;
        ctx.DisposeStreams = disposeStreams;
        // Ensure that Http Client is up and running.
        if (this.httpClient == null) {
            throw (new Exception(
                StringResolver.Resolve(539554242)));
        }

        // Setup request tracking context.
        var length = System.Linq.Enumerable.Count<string>(urls);
        ctx.Streams = new MemoryStream[length];
        ctx.SyncRoot = new object();
        ctx.Completed = false;
        // With no URLs, Pending is 0 and no continuation ever runs, so completion is signalled here.
        ctx.Pending = length;
        var tail = 0;
        ctx.DoneEvent = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
        if (length == 0) {
            try {
                onAllComplete.Invoke(ctx.Streams);
            }
            catch (Exception exception) {
                onFailure?.Invoke(exception.InnerException ?? exception);
            }
            ctx.DoneEvent.Set();
        }

        // Request each item in turn.
        foreach (var item in urls) {
            var ctx2 = new HttpDownloader.DownloadContinuation();
            ctx2.State = ctx;
            // Each index is captured per request, so results keep URL order whatever order the
            // downloads finish in.
            ctx2.Index = tail++;

            // The returned tasks are not kept, so the returned handle is the only way to wait for
            // the batch.
            this.httpClient.GetByteArrayAsync(item)
                .ContinueWith(ctx2.OnDownloaded);
        }

        // Return reset event that will be set upon completion of all
        // the requests.
        return ctx.DoneEvent;
    }

    /// <summary>
    /// Downloads a single URL into a memory stream.
    /// </summary>
    public WaitHandle DownloadOne(string destination, bool disposeStreams, Action<MemoryStream> onResult, Action<Exception> onFailure)
    {
        var ctx = new HttpDownloader.SingleResultHandler();
        ctx.Callback = onResult;
        // Reuses the batch path with a single URL, so streams[0] is that URL's result.
        return DownloadAll(new string[] { destination }, disposeStreams, ctx.HandleResults, onFailure);
    }

    /// <summary>
    /// Requests a stream, retrying upon failure.
    /// </summary>
    /// <param name="url">URL to request</param>
    /// <param name="onStream">Action executed with the stream</param>
    /// <param name="onError">Action executed upon final failure</param>
    /// <param name="retries">Retry counter</param>
    /// <returns>Operation as a task</returns>
    public Task DownloadStreamWithRetry(
        string url, Action<Stream> onStream, Action<Exception> onError, int retries)
    {
        var ctx = new HttpDownloader.RetryStreamContinuation();
        ctx.Owner = this;
        ctx.OnStream = onStream;
        ctx.RetriesLeft = retries;
        ctx.Url = url;
        ctx.OnError = onError;

        // Ensure that Http Client is up and running.
        if (this.httpClient == null) {
            throw (new Exception(
                StringResolver.Resolve(539554242)));
        }

        // Retries happen inside the continuation, so the returned task finishes after the first
        // attempt and not after any retry.
        return httpClient.GetStreamAsync(ctx.Url).ContinueWith(ctx.OnStreamReceived);
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Flattens an AggregateException, otherwise gives back the inner exception if any.
    /// </summary>
    /// <param name="exception"></param>
    /// <returns></returns>
    private Exception ReviseException(Exception exception)
    {
        var aggregate = exception as AggregateException;

        if (aggregate != null) {
            // Flatten aggregate
            return aggregate.Flatten();
        }

        // Get inner exception when available
        return exception.InnerException ?? exception;
    }

    /// <summary>
    /// Forwards the single stream of a one-URL download.
    /// </summary>
    private sealed class SingleResultHandler
    {
        /// <summary>
        /// Action to execute
        /// </summary>
        public Action<MemoryStream> Callback;

        internal void HandleResults(MemoryStream[] streams)
        {
            var instance = this;
            {
                // Execute on single stream
                instance.Callback.Invoke(streams[0]);
            }
        }
    }

    /// <summary>
    /// Continuation of a single download within a batch.
    /// </summary>
    private sealed class DownloadContinuation
    {
        /// <summary>
        /// Index of the request
        /// </summary>
        public int Index;

        /// <summary>
        /// Shared batch state
        /// </summary>
        public HttpDownloader.DownloadState State;

        internal void OnDownloaded(Task<byte[]> result)
        {
            bool lockTaken = false;
            try
            {
                // Extract exception from task
                if (result.Exception != null)
                {
                    // Propagate exception.
                    throw State.Owner.ReviseException(result.Exception);
                }

                // Continue only when not already in a faulted state.
                if (!State.Completed)
                {
                    // Convert result to memory stream.
                    var bytes = result.Result;
                    // Streams of failed or abandoned requests stay null, which the dispose loop
                    // allows for.
                    State.Streams[Index] = new MemoryStream(bytes);
                }
                return;
            }
            catch (Exception exception)
            {
                var syncRoot = State.SyncRoot;
                try
                {
                    // Lock before accessing shared resources.
                    Monitor.Enter(syncRoot, ref lockTaken);

                    // Synchronize cancel procedure.
                    if (!State.Completed)
                    {
                        // Marking the batch complete blocks OnAllComplete and later failure
                        // reports. Late successes still fill Streams.
                        State.Completed = true;

                        // Execute action.
                        try
                        {
                            // Exceptions thrown by the failure callback are swallowed so the
                            // bookkeeping in finally still runs.
                            State.OnFailure?.Invoke(exception.InnerException ?? exception);
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(syncRoot);
                    }
                }
                return;
            }
            finally
            {
                // Check if this is the last task to finish.
                if (Interlocked.Decrement(ref State.Pending) == 0)
                {
                    // Upon error, no post processing is performed.
                    if (!State.Completed)
                    {
                        try
                        {
                            // Called with all streams only if no request failed. An exception here
                            // is passed to OnFailure.
                            State.OnAllComplete.Invoke(State.Streams);
                        }
                        catch (Exception exception)
                        {
                            State.OnFailure?.Invoke(exception.InnerException ?? exception);
                        }
                    }

                    // Set as complete.
                    State.DoneEvent.Set();

                    // Dispose streams if needed.
                    if (State.DisposeStreams)
                    {
                        // Streams are disposed only after the callback returns, so callbacks must
                        // copy any data they keep.
                        foreach (var memoryStream in State.Streams)
                        {
                            memoryStream?.Dispose();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Continuation of a stream request with retries.
    /// </summary>
    private sealed class RetryStreamContinuation
    {
        /// <summary>
        /// Parent handler.
        /// </summary>
        public HttpDownloader Owner;

        /// <summary>
        /// Action to perform on the stream
        /// </summary>
        public Action<Stream> OnStream;

        /// <summary>
        /// Number of retries
        /// </summary>
        public int RetriesLeft;

        /// <summary>
        /// URL to request
        /// </summary>
        public string Url;

        /// <summary>
        /// Action to perform upon final failure.
        /// </summary>
        public Action<Exception> OnError;

        internal void OnStreamReceived(Task<Stream> task)
        {
            Stream stream = null;
            bool retry = true;
            try {
                // Extract exception from task.
                if (task.Exception != null) {
                    // Propagate exception.
                    throw Owner.ReviseException(task.Exception);
                }

                // The stream is disposed after OnStream returns or throws.
                stream = task.Result;
                try {
                    // Once the stream has been handed over, errors from OnStream do not trigger a
                    // retry unless it throws RetryableException.
                    retry = false;
                    OnStream.Invoke(stream);
                }
                catch (RetryableException) {
                    retry = true;
                    throw;
                }

                stream.Dispose();
            }
            catch (Exception exception) {
                try {
                    stream?.Dispose();

                    // Determine if recovery should be attempted.
                    if (this.RetriesLeft > 0 & retry) {
                        // Wait before retrying
                        Task.Delay(1000).Wait();

                        // Attempt to re-perform request.
                        Owner.DownloadStreamWithRetry(Url, OnStream, OnError, RetriesLeft - 1);
                    }
                    else if (OnError != null) {
                        // Execute action.
                        OnError.Invoke(exception);
                    }
                }
                catch {
                }
            }
        }
    }

    /// <summary>
    /// Shared state of a batch of downloads.
    /// </summary>
    private sealed class DownloadState
    {
        /// <summary>
        /// Parent handler.
        /// </summary>
        public HttpDownloader Owner;

        /// <summary>
        /// Set once the batch has failed.
        /// </summary>
        public bool Completed;

        /// <summary>
        /// Result streams
        /// </summary>
        public MemoryStream[] Streams;

        /// <summary>
        /// Mutual exclusion synchronization object for thread-safe operation.
        /// </summary>
        public object SyncRoot;

        /// <summary>
        /// Action executed on the first error.
        /// </summary>
        public Action<Exception> OnFailure;

        /// <summary>
        /// Number of pending requests.
        /// </summary>
        public int Pending;

        /// <summary>
        /// Action to execute upon completion of all requests.
        /// </summary>
        public Action<MemoryStream[]> OnAllComplete;

        /// <summary>
        /// Reset event to signal the completion of all requests.
        /// </summary>
        public EventWaitHandle DoneEvent;

        /// <summary>
        /// Dispose the streams after completion.
        /// </summary>
        public bool DisposeStreams;
    }
    #endregion
}
