/*
 * Downloads HTTP resources through one shared HttpClient that sends no-cache requests. DownloadAll
 * starts all requests at once and keeps each body as a MemoryStream at its list position. It
 * reports only the first failure and runs the success callback after the last request ends;
 * Download wraps it for a single URI. DownloadStreamAsync streams one response and retries failed
 * requests after a pause. After Dispose, every public method except Dispose throws.
 */
using RetriableException = RetryableException;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;

internal sealed partial class FileDownloader : IDisposable
{
  public int MaxRetries = 10000;
  private HttpClient client = new HttpClient() { DefaultRequestHeaders = { CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue() { NoCache = true } } };

  public FileDownloader()
  {
    client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "Calbedex2BimTrack");
  }


  public void Dispose()
  {
    // Nulling the client trips the disposed checks in the other methods, and a second Dispose does
    // nothing.
    client?.Dispose();
    client = null;
  }

  public void CancelDownloads()
  {
    if (this.client == null)
    {
      throw new Exception("Cannot operate on disposed object.");
    }
    // Reading a cancelled task's Result throws, so cancelled requests take the same catch path as
    // network failures.
    this.client.CancelPendingRequests();
  }

  private Exception UnwrapUriException(Exception exception)
  {
    // A task's Exception is always an AggregateException; callers then report the flattened
    // result's InnerException, which is its first inner exception.
    var aggrEx = exception as AggregateException;
    if (aggrEx != null)
    {
      return aggrEx.Flatten();
    }
    return exception.InnerException ?? exception;
  }

  public System.Threading.WaitHandle DownloadAll(IEnumerable<string> uriList, bool prefetchIntoMemory, Action<System.IO.MemoryStream[]> callback, Action<Exception> errorCallback)
  {
    if (this.client == null)
    {
      throw new Exception("Cannot operate on disposed object.");
    }

    // The sequence is enumerated twice, so it must give the same items each time. An empty list
    // runs no continuation, so completion is signalled here.
    var count = uriList.Count();
    var results = new System.IO.MemoryStream[count];
    var resultsLock = new object();
    bool hasError = false;
    int downloadingCount = count;
    int i = 0;
    // Manual-reset, so all waiters are released together, whether the batch succeeded or failed.
    System.Threading.EventWaitHandle wh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
    if (count == 0)
    {
      try
      {
        callback(results);
      }
      catch (Exception ex)
      {
        errorCallback?.Invoke(ex.InnerException ?? ex);
      }
      wh.Set();
    }
    foreach (var uri in uriList)
    {
      // A per-iteration copy of the index: three URIs fill slots 0, 1 and 2 in enumeration order.
      var dataIndex = i++;
      var requestUri = uri;

      client.GetByteArrayAsync(requestUri).ContinueWith(t =>
      {
        try
        {
          if (t.Exception != null)
          {
            throw this.UnwrapUriException(t.Exception);
          }

          // Once a failure has been recorded, later responses are not stored.
          if (!hasError)
          {
            var buffer = t.Result;
            results[dataIndex] = new System.IO.MemoryStream(buffer);
          }
        }
        catch (Exception ex)
        {
          // If several requests fail, only the first one to take this lock calls errorCallback.
          lock (resultsLock)
          {
            if (!hasError)
            {
              hasError = true;
              try { errorCallback?.Invoke(ex.InnerException ?? ex); }
              catch { }
            }
          }
        }
        finally
        {
          // The last continuation to finish runs completion, and at that point every slot of a
          // successful batch is filled.
          if (Interlocked.Decrement(ref downloadingCount) == 0)
          {
            if (!hasError)
            {
              try
              {
                callback(results);
              }
              catch (Exception ex)
              {
                errorCallback?.Invoke(ex.InnerException ?? ex);
              }
            }

            wh.Set();

            // With prefetchIntoMemory the streams are disposed as soon as the callback returns, so
            // the callback must not keep them.
            if (prefetchIntoMemory)
            {
              foreach (var file in results)
              {
                file?.Dispose();
              }
            }
          }
        }
      });
    }
    return wh;
  }

  public WaitHandle Download(string uri, bool prefetchIntoMemory, Action<System.IO.MemoryStream> callback, Action<Exception> errorCallback)
  {
    return DownloadAll(new[] { uri }, prefetchIntoMemory, results => { callback(results[0]); }, errorCallback);
  }

  public Task DownloadStreamAsync(string uri, Action<Stream> callback, Action<Exception> errorCallback, int maxAttempts)
  {
    if (this.client == null)
    {
      throw new Exception("Cannot operate on disposed object.");
    }
    return client.GetStreamAsync(uri).ContinueWith(t =>
    {
      System.IO.Stream stream = null;
      // Request failures stay retryable; an exception from the callback ends the attempt unless it
      // is a RetriableException.
      bool retryable = true;
      try
      {
        if (t.Exception != null)
        {
          throw this.UnwrapUriException(t.Exception);
        }

        stream = t.Result;

        try
        {
          retryable = false;
          callback(stream);
        }
        catch (RetriableException)
        {
          retryable = true;
          throw;
        }

        stream.Dispose();
      }
      catch (Exception ex)
      {
        // Exceptions thrown by disposal or by errorCallback are swallowed here.
        try
        {
          stream?.Dispose();

          // maxAttempts counts the remaining retries, so a value of 2 allows three requests in
          // all. The returned Task covers only this attempt, and retries run as separate tasks
          // that nothing awaits.
          if (maxAttempts > 0 && retryable)
          {
            Task.Delay(1000).Wait();
            this.DownloadStreamAsync(uri, callback, errorCallback, maxAttempts - 1);
          }
          else
          {
            errorCallback?.Invoke(ex);
          }
        }
        catch { }
      }
    });
  }
}
