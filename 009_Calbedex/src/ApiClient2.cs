using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ApiClient2
{
    #region Instance
    /// <summary>
    /// The client is static and shared by all instances. The per-request timeout comes from a
    /// CancellationTokenSource, so the client's own timeout is turned off.
    /// </summary>
    private static HttpClient httpClient;
    #endregion Instance

    #region Public Methods

    public ApiClient2()
    {
        // The null check is not synchronized, so instances created in parallel on first use can
        // each create a client.
        if (httpClient == null)
        {
            httpClient = new HttpClient(new HttpClientHandler());
            httpClient.Timeout = Timeout.InfiniteTimeSpan;
        }
    }

    #region Getter / -Setter

    //Get the current timeout. By default the timeout is 100 seconds.
    public TimeSpan GetTimeout()
    {
        return this.timeout;
    }

    //The default timerout isn't sufficiant. Make it e.g. 300 sec for larger attachment files.
    public void SetTimeout(TimeSpan timeout)
    {
        this.timeout = timeout;
    }

    //Get the actual encoding format for all donewloads and uploads
    public Encoding GetEncoding()
    {
        return this.unicodEncoding;
    }

    //Set a new Encoding format. If a text based web site doesn't have the same encoding format as the actial class one then e.g. UTF8-chars will be wrong.
    public void SetEncoding(Encoding httpEncoding)
    {
        this.unicodEncoding = httpEncoding;
    }
    #endregion

    #region Http Methods

    public HttpResponseMessage SendRequest(HttpRequestMessage httpRequestMessage)
    {
        // Each request is cancelled after GetTimeout(), 100 seconds by default. The source is
        // never disposed.
        System.Threading.CancellationTokenSource cancellationTokenSource = new System.Threading.CancellationTokenSource(this.GetTimeout());

        try
        {
            // ResponseHeadersRead returns once the headers arrive, so the body is streamed by the
            // caller, and that streaming is not covered by the token.
            return httpClient.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseHeadersRead, cancellationTokenSource.Token).ConfigureAwait(false).GetAwaiter().GetResult();

        }
        catch (HttpRequestException httpRequestException)
        {
            throw new WebException("Default web error", httpRequestException); //Return a WebException instead
        }
        catch (TaskCanceledException taskCanceledException)
        {
            // A timeout from the token surfaces as TaskCanceledException and is wrapped like other
            // transport errors.
            throw new WebException("Canceled web request. Try increasing the timeout time to perheps 30s", taskCanceledException); //Return a WebException instead
        }
    }

    /// <summary>
    /// Any status outside 2xx becomes a WebException carrying only the status code. The response is
    /// disposed before that exception is thrown.
    /// </summary>
    public HttpResponseMessage SendChecked(HttpRequestMessage httpRequestMessage)
    {
        HttpResponseMessage httpResponseMessage = this.SendRequest(httpRequestMessage);

        if (httpResponseMessage.IsSuccessStatusCode == false)
        {
            httpResponseMessage.Dispose();
            throw new WebException("Web response reponded with error status code " + httpResponseMessage.StatusCode.ToString());
        }

        return httpResponseMessage;
    }

    public void DownloadFile(string url, string savePath)
    {
        this.DownloadFile(new Uri(url), savePath);
    }

    public void DownloadFile(Uri uri, string savePath)
    {
        HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, uri);

        // The file is created before the request, so a failed request leaves an empty or partial
        // file at savePath.
        using (Stream saveFileSteam = File.Create(savePath))
        {
            this.SendChecked(httpRequestMessage)
                .Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult().CopyTo(saveFileSteam);
        }
    }

    public string DownloadString(string url)
    {
        HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, url);

        using (StreamReader streamReader = new StreamReader(this.SendChecked(httpRequestMessage).Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult(), this.GetEncoding()))
        {
            return streamReader.ReadToEnd();
        }
    }

    public byte[] DownloadBytes(string url)
    {
        HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, url);

        HttpResponseMessage httpResponseMessage = this.SendChecked(httpRequestMessage);

        using (MemoryStream memoryStream = new MemoryStream())
        {
            httpResponseMessage.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult().CopyTo(memoryStream);

            return memoryStream.ToArray();
        }
    }

    public string PostString(string url, string body)
    {
        HttpRequestMessage httpRequestMessage = new HttpRequestMessage();
        httpRequestMessage.Method = HttpMethod.Post;
        httpRequestMessage.RequestUri = new Uri(url);
        // The same encoding is used to encode the body and to decode the reply.
        httpRequestMessage.Content = new StringContent(body, this.GetEncoding());

        using (StreamReader streamReader = new StreamReader(this.SendChecked(httpRequestMessage).Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult(), this.GetEncoding()))
        {
            return streamReader.ReadToEnd();
        }
    }
    #endregion
    #endregion

    #region Private Field
    private TimeSpan timeout = TimeSpan.FromSeconds(100); //All web calls will expire if the call took more time then expected. Set a new time with SetTimeout().
    private Encoding unicodEncoding = Encoding.UTF8; //The body of all web calls must have a codepage.
    #endregion
}
