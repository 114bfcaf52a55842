using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

// Disable warning..
#pragma warning disable IDE1006 // Disable warning..
internal sealed partial class HttpFileDownloader : IDisposable
{
    public int TimeoutMilliseconds = 10000;
    /// <summary>
    /// The no-cache header applies to every request made by this client.
    /// </summary>
    private HttpClient httpClient = new()
    {
        DefaultRequestHeaders =
        {
            CacheControl = new CacheControlHeaderValue { NoCache = true }
        }
    };

    public HttpFileDownloader()
    {
        this.httpClient.DefaultRequestHeaders.TryAddWithoutValidation(StringTable.kjf(1874178994), StringTable.kjf(1874178977));
    }

    // Calbedex : Phương thức ngắt kết nối và hủy các request hiện tại
    public void CancelAll()
    {
        if (this.httpClient != null)
        {
            // Cancels all requests in flight on this client. After Dispose the field is null, so
            // this throws instead.
            this.httpClient.CancelPendingRequests();
        }
        else
        {
            throw new Exception(StringTable.kjf(1874178897));
        }
    }

    // Calbedex : Phương thức giải phóng bộ nhớ đang dùng
    public void Dispose()
    {
        // Setting the field to null makes later calls throw the disposed error rather than use a
        // disposed client.
        this.httpClient?.Dispose();
        this.httpClient = null;
    }

    // Calbedex : Phương thức lấy lỗi gốc từ exception
    private Exception UnwrapException(Exception exception)
    {
        // An AggregateException is flattened, not unwrapped. Any other exception yields its inner
        // exception when it has one.
        if (exception is AggregateException ex)
        {
            return ex.Flatten();
        }

        return exception.InnerException ?? exception;
    }

    // Calbedex : Phương thức tải nhiều url cùng lúc và trả về danh sách các luồng dữ liệu
    public WaitHandle DownloadAllBytes(IEnumerable<string> urls, bool disposeAfterCallback, Action<MemoryStream[]> onSuccess, Action<Exception> onError)
    {
        // Starts every download at once and returns a handle that is set after the last one
        // finishes, whether it succeeded or failed. Callbacks run on continuation threads, not on
        // the caller's thread.
        BatchDownloadState request = new();
        request.Downloader = this;
        request.OnError = onError;
        request.OnCompleted = onSuccess;
        request.DisposeStreams = disposeAfterCallback;
        if (this.httpClient == null)
        {
            throw new Exception(StringTable.kjf(1874178897));
        }

        //Calbedex : Số lượng luồng sẽ được tạo
        int count = urls.Count();

        // Results are indexed by position in urls, so their order matches the input whatever the
        // completion order. With no urls nothing is started, so completion is signalled here.
        request.Results = new MemoryStream[count];
        request.Gate = new object();
        request.HasFailed = false;
        request.PendingCount = count;
        int i = 0;
        request.CompletionEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        if (count == 0)
        {
            try
            {
                onSuccess(request.Results);
            }
            catch (Exception exc2)
            {
                onError?.Invoke(exc2.InnerException ?? exc2);
            }
            request.CompletionEvent.Set();
        }
        foreach (string url in urls)
        {
            ByteArrayCompletion answer = new();
            answer.BatchState = request;
            // Each request keeps its own index, captured before the increment.
            answer.Index = i++;

            string actualUrl = url;

            httpClient.GetByteArrayAsync(actualUrl).ContinueWith(answer.OnBytesReceived);
        }

        return request.CompletionEvent;
    }

    // Calbedex : Phương thức tải dữ liệu từ một url
    public WaitHandle DownloadAllBytes(string url, bool disposeAfterCallback, Action<MemoryStream> onSuccess, Action<Exception> onError)
    {
        // Chuyển đổi cách gọi callback từ dạng 1 tham số sang dạng nhiều tham số bằng cách chuyển sang Calbedex chỉ lấy một url nên là 0 là lấy trỏ phần tử đầu tiên 
        return this.DownloadAllBytes([url], disposeAfterCallback, (streams) => onSuccess(streams[0]), onError);

    }

    // Calbedex : Phương thức tải file từ web
    public Task DownloadStreamWithRetry(string url, Action<Stream> onSuccess, Action<Exception> onError, int maxRetries)
    {
        // Each retry starts a new request with one fewer retry. The returned task covers only the
        // first attempt. Example: maxRetries 2 allows up to three attempts.
        StreamDownloadState request = new()
        {
            Owner = this,
            OnStream = onSuccess,
            RetriesLeft = maxRetries,
            Url = url,
            OnFailed = onError
        };
        if (this.httpClient == null)
        {
            throw new Exception(StringTable.kjf(1874178897));
        }

        return this.httpClient.GetStreamAsync(request.Url).ContinueWith(request.OnStreamReady);
    }

    private sealed class StreamDownloadState
    {
        public HttpFileDownloader Owner;
        public Action<Stream> OnStream;
        public int RetriesLeft;
        public string Url;
        public Action<Exception> OnFailed;
        internal void OnStreamReady(Task<Stream> task)
        {
            Stream stream = default;
            bool allowRetry = true;

            try
            {
                //Calbedex : Check is success from web
                if (task.Exception is not null)
                {
                    throw Owner.UnwrapException(task.Exception);
                }

                Stream result = task.Result;
                stream = result;

                try
                {
                    // Retry is turned off before the callback runs, so an exception from the
                    // callback goes to onError. The exception is RetryDownloadException, which
                    // turns retry back on.
                    allowRetry = false;
                    // Calbedex :callback to parrent caller
                    OnStream.Invoke(stream);
                }
                catch (RetryDownloadException)
                {
                    allowRetry = true;
                    // Calbedex : rethorw internal excption
                    throw;
                }

                // The stream is disposed after the callback returns or throws.
                stream.Dispose();
            }
            catch (Exception innerException)
            {
                try
                {
                    stream?.Dispose();

                    //Calbedex : Retry to get data
                    if (RetriesLeft > 0 && allowRetry)
                    {
                        // Waits one second before the next attempt, blocking the continuation
                        // thread.
                        Task.Delay(1000).Wait();
                        Owner.DownloadStreamWithRetry(Url, OnStream, OnFailed, RetriesLeft - 1);
                    }
                    else
                    {
                        // Calbedex : callback to parrent caller 
                        OnFailed?.Invoke(innerException);
                    }
                }
                catch { }
            }
        }
    }

    private sealed class ByteArrayCompletion
    {
        public int Index;
        public BatchDownloadState BatchState;
        internal void OnBytesReceived(Task<byte[]> task)
        {
            Exception ex = default;
            object locker = default;
            bool lockTaken = default;

            try
            {
                //Calbedex : Check is success from web
                if (task.Exception is not null)
                {
                    throw BatchState.Downloader.UnwrapException(task.Exception);
                }

                //Calbedex : stop if already throwed
                if (!BatchState.HasFailed)
                {
                    // Once the batch has failed, later results are no longer stored.
                    BatchState.Results[this.Index] = new MemoryStream(task.Result);
                }
            }
            catch (Exception exc)
            {
                ex = exc;
                locker = BatchState.Gate;
                lockTaken = false;

                try
                {
                    // The lock together with the HasFailed check makes OnError fire at most once
                    // per batch, even when several requests fail together.
                    Monitor.Enter(locker, ref lockTaken);

                    //Calbedex : if not throwed yet
                    if (!BatchState.HasFailed)
                    {
                        //Calbedex : set and final throw state to true
                        BatchState.HasFailed = true;
                        try
                        {
                            BatchState.OnError?.Invoke(ex.InnerException ?? ex);
                        }
                        catch { }
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
            finally
            {
                //Calbedex : Khi tất cả các request đã xong
                if (Interlocked.Decrement(ref BatchState.PendingCount) == 0)
                {
                    //Calbedex : Check if have no error then callback with response from web
                    if (!BatchState.HasFailed)
                    {
                        // Every completion decrements the counter, and only the last one reaches
                        // this block. OnCompleted runs only when no request failed, and an
                        // exception thrown by it goes to OnError.
                        try
                        {
                            BatchState.OnCompleted(BatchState.Results);
                        }
                        catch (Exception exc2)
                        {
                            BatchState.OnError?.Invoke(exc2.InnerException ?? exc2);
                        }
                    }

                    // Streams are disposed after the handle is set. With DisposeStreams on, data
                    // should be taken inside OnCompleted rather than after the wait.
                    BatchState.CompletionEvent.Set();
                    if (BatchState.DisposeStreams)
                    {
                        foreach (MemoryStream memoryStream in BatchState.Results)
                        {
                            memoryStream?.Dispose();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// State shared by all requests of one batch. PendingCount is changed only through Interlocked.
    /// </summary>
    private sealed class BatchDownloadState
    {
        public HttpFileDownloader Downloader;
        public bool HasFailed;
        public MemoryStream[] Results;
        public object Gate;
        public Action<Exception> OnError;
        public int PendingCount;
        public Action<MemoryStream[]> OnCompleted;
        public EventWaitHandle CompletionEvent;
        public bool DisposeStreams;
    }
}
#pragma warning restore IDE1006 // Disable warning..
