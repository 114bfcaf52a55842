public abstract partial class XmlApiClientBase
{
    /// <summary>
    /// Raised when the server reports a non-success status and ValidateResponse does not accept it.
    /// It keeps the status, the request as text, and the optional error code and detail read by
    /// ReadErrorDetails.
    /// </summary>
    public class ValidationException2 : XmlApiClientBase.ApiExceptionBase
    {
        public string ResponseStatus;

        public string ElementText;

        public string ErrorCode;

        public string ErrorMessage;

        public ValidationException2(string status, string message, System.Xml.Linq.XElement element, string path, string errorCode = null, string errorMessage = null)
            : base(message, path)
        {
            ResponseStatus = status;
            // Stores the element as its XML string, so the exception keeps text rather than the
            // request element itself.
            ElementText = element == null ? null : element.ToString();
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Returns the status and message only, without the stack trace that Exception.ToString
        /// would add.
        /// </summary>
        public override string ToString()
        {
            return StringTable.Get(1874156035) + ResponseStatus + StringTable.Get(1874131710) + Message;
        }
    }

    public abstract class ApiExceptionBase : System.Exception
    {
        /// <summary>
        /// The request URL where the throwing code supplies one. The async HttpClient and
        /// HttpWebRequest paths pass null.
        /// </summary>
        public string RequestPath;

        public ApiExceptionBase(string message, string path, System.Exception inner = null)
            : base(message, inner)
        {
            RequestPath = path;
        }
    }

    private string baseUrl;

    private string endpointPath;

    /// <summary>
    /// Static, so the transport choice is shared by every instance. Each constructor call
    /// overwrites it with its own useHttpClient argument.
    /// </summary>
    private static bool httpClientEnabled;

    /// <summary>
    /// Raised from EndOperation when the count of callback operations falls back to zero.
    /// </summary>
    public System.EventHandler Idle;

    /// <summary>
    /// Callback operations started by SendWithCallbacks and not yet ended. EndOperation sets it to
    /// -1 just before raising Idle.
    /// </summary>
    private int pendingOperations;

    /// <summary>
    /// 60000 ms is 60 seconds, applied to each HttpWebRequest in CreateWebRequest.
    /// </summary>
    protected int TimeoutMilliseconds = 60000;

    /// <summary>
    /// Reads typed results from response elements. Request values go through the builder's own
    /// AttachmentSerializer instead.
    /// </summary>
    protected XmlDataSerializer Serializer = new ParameterValueConverter();

    private static readonly System.Net.Http.Headers.MediaTypeHeaderValue bodyContentType;

    private static readonly System.Net.Http.Headers.MediaTypeHeaderValue attachmentContentType;

    /// <summary>
    /// A null baseUrl or endpointPath leaves that field unset; a null endpoint path makes BuildUrl
    /// omit that segment.
    /// </summary>
    protected XmlApiClientBase(string baseUrl, string endpointPath, bool useHttpClient = false)
    {
        if (baseUrl != null)
        {
            SetBaseUrl(baseUrl);
        }

        if (endpointPath != null)
        {
            SetEndpointPath(endpointPath);
        }

        SetHttpClientEnabled(useHttpClient);
    }

    static XmlApiClientBase()
    {
        bodyContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(StringTable.Get(1874156075));
        attachmentContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(StringTable.Get(1874166872));
        // Sets default network credentials on the process-wide default proxy, so the change
        // reaches every WebRequest in the process that uses it.
        System.Net.WebRequest.DefaultWebProxy.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
    }

    /// <summary>
    /// Each overload forwards to the shorter one, and the last returns false, so by default any
    /// non-success status is rejected. An override at any level that returns true makes the caller
    /// treat the response as a normal result.
    /// </summary>
    public virtual bool ValidateResponse(string status, string message, System.Xml.Linq.XElement element, string path, string errorCode, string errorMessage)
    {
        return ValidateResponse(status, message, element, path);
    }

    public virtual bool ValidateResponse(string status, string message, System.Xml.Linq.XElement element, string path)
    {
        return ValidateResponse(status, message);
    }

    public virtual bool ValidateResponse(string status, string message)
    {
        return false;
    }

    public string GetBaseUrl()
    {
        return baseUrl;
    }

    protected void SetBaseUrl(string value)
    {
        baseUrl = value;
    }

    public string GetEndpointPath()
    {
        return endpointPath;
    }

    protected void SetEndpointPath(string value)
    {
        endpointPath = value;
    }

    public static bool IsHttpClientEnabled()
    {
        return httpClientEnabled;
    }

    public static void SetHttpClientEnabled(bool enabled)
    {
        httpClientEnabled = enabled;
    }

    /// <summary>
    /// The default throws, so a subclass whose server can return the retry status must override it.
    /// ExecuteRequestCore and ResponseCallback call it before their single retry.
    /// </summary>
    protected virtual void RefreshCredentials()
    {
        throw new System.NotImplementedException(StringTable.Get(1874155989));
    }

    protected void BeginOperation()
    {
        // The counter is -1 only after EndOperation has raised Idle, so from then on this client
        // starts no further callback operations.
        if (pendingOperations < 0)
        {
            throw new System.Exception(StringTable.Get(1874155962));
        }

        System.Threading.Interlocked.Increment(ref pendingOperations);
    }

    protected void EndOperation()
    {
        // Must pair with one BeginOperation; ending with nothing pending throws.
        if (pendingOperations <= 0)
        {
            throw new System.InvalidOperationException(StringTable.Get(1874155879) + pendingOperations + StringTable.Get(1874155789));
        }

        try
        {
            System.Threading.Interlocked.Decrement(ref pendingOperations);
            // With no Idle handler the counter stays at 0 and new operations may still begin;
            // exceptions thrown by Idle are swallowed.
            if (pendingOperations == 0 && Idle != null)
            {
                pendingOperations = -1;
                Idle(this, new System.EventArgs());
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Synchronous build: the body is written and its stream closed before returning, so the caller
    /// can call GetResponse at once. Any attachment switches to the multipart overload.
    /// </summary>
    protected System.Net.HttpWebRequest CreateRequest(XmlApiClientBase.RequestBuilder request)
    {
        System.Collections.Generic.KeyValuePair<string, string> keyValuePair = BuildRequest(request);
        if (request.GetAttachments().Count > 0)
        {
            return CreateRequest(keyValuePair.Key, keyValuePair.Value, request.GetAttachments());
        }

        return CreateRequest(keyValuePair.Key, keyValuePair.Value);
    }

    protected virtual System.Net.HttpWebRequest CreateRequest(string url, string data)
    {
        System.Net.HttpWebRequest httpWebRequest = CreateWebRequest(url);
        using (System.IO.Stream stream = httpWebRequest.GetRequestStream())
        {
            WriteBody(stream, data);
        }

        return httpWebRequest;
    }

    protected virtual System.Net.HttpWebRequest CreateRequest(string url, string data, System.Collections.Generic.Dictionary<string, byte[]> attachments)
    {
        // The boundary is created first because it goes into both the content type header and the
        // separators in the body.
        string text = CreateBoundary();
        System.Net.HttpWebRequest httpWebRequest = CreateWebRequest(url, text);
        using (System.IO.Stream stream = httpWebRequest.GetRequestStream())
        {
            WriteBody(stream, data, attachments, text);
        }

        return httpWebRequest;
    }

    /// <summary>
    /// Returns once the request stream has been requested. onSuccess receives the request after its
    /// body is written, and onError receives any failure in that step.
    /// </summary>
    protected void BeginSendRequest(XmlApiClientBase.RequestBuilder request, System.Action<System.Net.HttpWebRequest> onSuccess, System.Action<System.Exception> onError)
    {
        System.Collections.Generic.KeyValuePair<string, string> keyValuePair = BuildRequest(request);
        if (request.GetAttachments().Count > 0)
        {
            BeginSendRequest(keyValuePair.Key, keyValuePair.Value, request.GetAttachments(), onSuccess, onError);
        }
        else
        {
            BeginSendRequest(keyValuePair.Key, keyValuePair.Value, onSuccess, onError);
        }
    }

    protected virtual void BeginSendRequest(string url, string data, System.Action<System.Net.HttpWebRequest> onSuccess, System.Action<System.Exception> onError)
    {
        XmlApiClientBase.SingleRequestCallback callback = new XmlApiClientBase.SingleRequestCallback();
        callback.Request = CreateWebRequest(url);
        callback.Owner = this;
        callback.Body = data;
        callback.OnSuccess = onSuccess;
        callback.OnError = onError;
        // The state argument is null because the callback object already carries everything
        // OnRequestStream needs.
        callback.Request.BeginGetRequestStream(callback.OnRequestStream, null);
    }

    protected virtual void BeginSendRequest(string url, string data, System.Collections.Generic.Dictionary<string, byte[]> attachments, System.Action<System.Net.HttpWebRequest> onSuccess, System.Action<System.Exception> onError)
    {
        XmlApiClientBase.MultipartCallback callback = new XmlApiClientBase.MultipartCallback();
        callback.Body = data;
        callback.Attachments = attachments;
        callback.OnSuccess = onSuccess;
        callback.OnError = onError;
        callback.Boundary = CreateBoundary();
        callback.Request = CreateWebRequest(url, callback.Boundary);
        callback.Owner = this;
        callback.Request.BeginGetRequestStream(callback.OnRequestStream, null);
    }

    /// <summary>
    /// Wraps the builder element in a new root that carries the version attribute, and returns the
    /// URL as Key and the unindented XML as Value. On a later call, such as a retry, the element
    /// already has a parent, so LINQ to XML adds a copy and the builder keeps its original.
    /// </summary>
    private System.Collections.Generic.KeyValuePair<string, string> BuildRequest(XmlApiClientBase.RequestBuilder request)
    {
        System.Xml.Linq.XDocument document = new System.Xml.Linq.XDocument(new object[1] { new System.Xml.Linq.XElement(StringTable.Get(1874088664)) });
        document.Root.SetAttributeValue(StringTable.Get(1874100854), request.Version.ToString());
        document.Root.Add(request.Element);
        // This writer makes the XML declaration say UTF-8, which matches the bytes WriteBody
        // sends; a plain StringWriter would declare UTF-16.
        XmlApiClientBase.Utf8StringWriter writer = new XmlApiClientBase.Utf8StringWriter();
        document.Save(writer, System.Xml.Linq.SaveOptions.DisableFormatting);
        string text = writer.ToString();
        return new System.Collections.Generic.KeyValuePair<string, string>(BuildUrl(request), text);
    }

    /// <summary>
    /// Joins the parts with '/'. Base B, endpoint E, element name N and sub path S give "B/E/N/S".
    /// A null endpoint gives "B/N/S", and a null or whitespace sub path drops the last segment.
    /// Nothing is trimmed, so a base ending in '/' produces a doubled slash.
    /// </summary>
    private string BuildUrl(XmlApiClientBase.RequestBuilder request)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(GetBaseUrl());
        if (GetEndpointPath() != null)
        {
            stringBuilder.Append('/');
            stringBuilder.Append(GetEndpointPath());
        }

        stringBuilder.Append('/');
        stringBuilder.Append(request.Element.Name);
        if (!string.IsNullOrWhiteSpace(request.GetSubPath()))
        {
            stringBuilder.Append('/');
            stringBuilder.Append(request.GetSubPath());
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Single-part request. Method and content type come from the string table, and the timeout
    /// from TimeoutMilliseconds.
    /// </summary>
    private System.Net.HttpWebRequest CreateWebRequest(string url)
    {
        System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.CreateDefault(new System.Uri(url));
        httpWebRequest.Timeout = TimeoutMilliseconds;
        httpWebRequest.Method = StringTable.Get(1874171380);
        httpWebRequest.ContentType = StringTable.Get(1874156075);
        return httpWebRequest;
    }

    private System.Net.HttpWebRequest CreateWebRequest(string url, string boundary)
    {
        System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.CreateDefault(new System.Uri(url));
        httpWebRequest.Timeout = TimeoutMilliseconds;
        httpWebRequest.Method = StringTable.Get(1874171380);
        // The content type ends with the boundary so the receiver can find the separators that
        // WriteBody writes.
        httpWebRequest.ContentType = StringTable.Get(1874155826) + boundary;
        return httpWebRequest;
    }

    private void WriteBody(System.IO.Stream stream, string data)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
        stream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Writes one part holding the XML under a fixed form name. Then, for each attachment, it
    /// writes a delimiter, a header formatted with the key in both slots, the raw bytes and a
    /// trailing separator. A closing delimiter comes last. Delimiters are ASCII, and the XML part
    /// and headers are UTF-8.
    /// </summary>
    private void WriteBody(System.IO.Stream stream, string data, System.Collections.Generic.Dictionary<string, byte[]> attachments, string boundary)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(string.Format(StringTable.Get(1874155725) + boundary + StringTable.Get(1874155716), StringTable.Get(1874167163), data));
        stream.Write(bytes, 0, bytes.Length);
        byte[] bytes2 = System.Text.Encoding.ASCII.GetBytes(StringTable.Get(1874155725) + boundary + StringTable.Get(1874186179));
        byte[] bytes3 = System.Text.Encoding.ASCII.GetBytes(StringTable.Get(1874155725) + boundary + StringTable.Get(1874155725));
        byte[] bytes4 = System.Text.Encoding.ASCII.GetBytes(StringTable.Get(1874186179));
        string text = StringTable.Get(1874155655);
        foreach (System.Collections.Generic.KeyValuePair<string, byte[]> item in attachments)
        {
            stream.Write(bytes2, 0, bytes2.Length);
            byte[] bytes5 = System.Text.Encoding.UTF8.GetBytes(string.Format(text, item.Key, item.Key));
            stream.Write(bytes5, 0, bytes5.Length);
            stream.Write(item.Value, 0, item.Value.Length);
            stream.Write(bytes4, 0, bytes4.Length);
        }

        stream.Write(bytes3, 0, bytes3.Length);
    }

    private string CreateBoundary()
    {
        // Builds the suffix from a new GUID's hash code, so each request normally gets its own
        // boundary.
        return StringTable.Get(1874155546) + System.Guid.NewGuid().GetHashCode().ToString(StringTable.Get(1874116868));
    }

    protected virtual System.Xml.Linq.XElement ExecuteRequest(XmlApiClientBase.RequestBuilder request)
    {
        // The synchronous entry point allows one credential retry.
        return ExecuteRequestCore(request, allowRetry: true);
    }

    private System.Xml.Linq.XElement ExecuteRequestCore(XmlApiClientBase.RequestBuilder request, bool allowRetry)
    {
        System.Xml.Linq.XElement result = null;
        // Transport and parse failures are classified here. The status check below sits outside
        // this try, so a ValidationException2 reaches the caller unwrapped.
        try
        {
            if (IsHttpClientEnabled())
            {
                // The HttpClient branch builds its own message, including any attachments as
                // multipart content.
                var httpRequestMessage = CreateHttpRequestMessage(request);
                using (System.IO.Stream stream = new ApiClient2().SendChecked(httpRequestMessage).Content.ReadAsStreamAsync().GetAwaiter()
                           .GetResult())
                {
                    result = XmlDataSerializer.LoadFromStream(stream);
                }
            }
            else
            {
                System.Net.WebRequest webRequest = CreateRequest(request);
                using (System.Net.WebResponse webResponse = webRequest.GetResponse())
                {
                    using (System.IO.Stream stream2 = webResponse.GetResponseStream())
                    {
                        result = XmlDataSerializer.LoadFromStream(stream2);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            var webException = ex as System.Net.WebException;
            string path = BuildUrl(request);
            // Timeouts and failed connections become NetworkFault. Every other failure becomes
            // CancelError, with the WebException status appended to the message when one exists.
            if (ex is System.TimeoutException || (webException != null &&
                                                  (webException.Status == System.Net.WebExceptionStatus.Timeout ||
                                                   webException.Status ==
                                                   System.Net.WebExceptionStatus.ConnectFailure)))
            {
                throw new NetworkFault(ex.Message, ex, path);
            }

            string message = ex.Message;
            string suffix;
            if (webException != null)
            {
                string statusPrefix = StringTable.Get(1874156050);
                var status = webException.Status;
                suffix = statusPrefix + status;
            }
            else
            {
                suffix = string.Empty;
            }

            throw new CancelError(message + suffix, ex, path);
        }

        string text = result.Attribute(StringTable.Get(1874156097)).Value;
        string text2 = result.Attribute(StringTable.Get(1874152071)).Value;
        // Any status other than the success value goes to ValidateResponse. If it is rejected, the
        // status is the retry status and allowRetry is still true, credentials are refreshed and
        // the request is rebuilt and sent with allowRetry false, so at most two attempts are made.
        if (text != StringTable.Get(1874156148))
        {
            string path2 = BuildUrl(request);
            var (code, detail) = ReadErrorDetails(result);
            if (!ValidateResponse(text, text2, request.Element, path2, code, detail))
            {
                if (text == StringTable.Get(1874156134) && allowRetry)
                {
                    RefreshCredentials();
                    return ExecuteRequestCore(request, allowRetry: false);
                }

                throw new ValidationException2(text, text2, request.Element, path2, code, detail);
            }
        }

        return result;
    }

    protected System.Xml.Linq.XElement CallApi(int version, string name, string[] attributes)
    {
        RequestBuilder builder = new RequestBuilder(name, version);
        // Entries are name/value pairs in order. With length 5 the loop reads pairs (0,1) and
        // (2,3) and ignores the fifth entry.
        for (int i = 0; i < attributes.Length - 1; i += 2)
        {
            builder.AddAttribute(attributes[i], attributes[i + 1]);
        }

        return ExecuteRequest(builder);
    }

    protected void SendWithCallbacks(XmlApiClientBase.RequestBuilder request, System.Action<System.Exception, System.Xml.Linq.XElement> onFailure,
        System.Action<System.Xml.Linq.XElement> onSuccess)
    {
        // Counts the operation for Idle before sending; ResponseCallback or the failure handler in
        // SendCallbackRequest ends it.
        BeginOperation();
        SendCallbackRequest(request, onFailure, onSuccess, allowRetry: true);
    }

    /// <summary>
    /// ResponseCallback also uses this to resend after a credential refresh, which is why it does
    /// not call BeginOperation itself.
    /// </summary>
    protected void SendCallbackRequest(XmlApiClientBase.RequestBuilder request, System.Action<System.Exception, System.Xml.Linq.XElement> onFailure,
        System.Action<System.Xml.Linq.XElement> onSuccess, bool allowRetry)
    {
        XmlApiClientBase.RequestContext context = new XmlApiClientBase.RequestContext();
        context.Request = request;
        context.AllowRetry = allowRetry;
        context.OnFailure = onFailure;
        context.OnSuccess = onSuccess;
        context.Owner = this;
        try
        {
            XmlApiClientBase.CallbackContext callback = new XmlApiClientBase.CallbackContext();
            callback.Context = context;
            callback.Response = null;
            // OnRequestCreated runs after the body is written and starts the response read.
            // Failures while writing go to the context's HandleRequestError.
            BeginSendRequest(context.Request, callback.OnRequestCreated, callback.Context.HandleRequestError);
        }
        catch (System.Exception ex)
        {
            // Only a synchronous failure while starting the send lands here. It is reported as
            // NetworkFault, and finally ends the operation even if OnFailure throws.
            try
            {
                if (context.OnFailure != null)
                {
                    context.OnFailure(new NetworkFault(ex.Message, ex, null), context.Request.Element);
                }
            }
            catch
            {
            }
            finally
            {
                EndOperation();
            }
        }
    }

    protected virtual System.Threading.Tasks.Task RefreshCredentialsAsync()
    {
        // The default throws; ExecuteCoreAsync awaits this before its single retry.
        throw new System.NotImplementedException(StringTable.Get(1874155527));
    }

    /// <summary>
    /// Awaitable counterpart of CreateRequest. The body is fully written before the returned task
    /// completes.
    /// </summary>
    protected async System.Threading.Tasks.Task<System.Net.HttpWebRequest> CreateRequestAsync(XmlApiClientBase.RequestBuilder request)
    {
        System.Collections.Generic.KeyValuePair<string, string> keyValuePair = BuildRequest(request);
        if (request.GetAttachments().Count > 0)
        {
            return await CreateRequestAsync(keyValuePair.Key, keyValuePair.Value, request.GetAttachments());
        }

        return await CreateRequestAsync(keyValuePair.Key, keyValuePair.Value);
    }

    protected virtual async System.Threading.Tasks.Task<System.Net.HttpWebRequest> CreateRequestAsync(string url, string data)
    {
        System.Net.HttpWebRequest httpWebRequest = CreateWebRequest(url);
        using (System.IO.Stream stream = await httpWebRequest.GetRequestStreamAsync())
        {
            WriteBody(stream, data);
        }

        return httpWebRequest;
    }

    protected virtual async System.Threading.Tasks.Task<System.Net.HttpWebRequest> CreateRequestAsync(string url, string data,
        System.Collections.Generic.Dictionary<string, byte[]> attachments)
    {
        string text = CreateBoundary();
        System.Net.HttpWebRequest httpWebRequest = CreateWebRequest(url, text);
        using (System.IO.Stream stream = await httpWebRequest.GetRequestStreamAsync())
        {
            WriteBody(stream, data, attachments, text);
        }

        return httpWebRequest;
    }

    private System.Net.Http.HttpRequestMessage CreateHttpRequestMessage(XmlApiClientBase.RequestBuilder request)
    {
        System.Collections.Generic.KeyValuePair<string, string> keyValuePair = BuildRequest(request);
        // Uses the same URL and XML as BuildRequest. With attachments, the XML becomes a form part
        // under the fixed name, and each attachment becomes a part named and filed by its key with
        // the attachment content type. Otherwise the XML is the whole body.
        var httpRequestMessage = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post,
            keyValuePair.Key);
        var stringContent = new System.Net.Http.StringContent(keyValuePair.Value);
        stringContent.Headers.ContentType = bodyContentType;
        if (request.GetAttachments().Count > 0)
        {
            var multipartFormDataContent = new System.Net.Http.MultipartFormDataContent();
            multipartFormDataContent.Add(stringContent, StringTable.Get(1874167163));
            foreach (System.Collections.Generic.KeyValuePair<string, byte[]> item in request.GetAttachments())
            {
                var byteArrayContent = new System.Net.Http.ByteArrayContent(item.Value);
                byteArrayContent.Headers.ContentType = attachmentContentType;
                multipartFormDataContent.Add(byteArrayContent, item.Key, item.Key);
            }

            httpRequestMessage.Content = multipartFormDataContent;
        }
        else
        {
            httpRequestMessage.Content = stringContent;
        }

        return httpRequestMessage;
    }

    protected async System.Threading.Tasks.Task<T> FetchAsync<T>(System.Net.Http.HttpClient client, XmlApiClientBase.RequestBuilder request) where T : new()
    {
        // Sends through the caller's HttpClient, then reads the typed result from the response
        // element with Serializer.
        System.Xml.Linq.XElement element = await ExecuteAsync(client, request);
        return (T)Serializer.ReadMember(typeof(T), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), element, StringTable.Get(1874118537), null);
    }

    /// <summary>
    /// HttpClient path with no credential retry. Its NetworkFault and CancelError carry a null
    /// request path.
    /// </summary>
    protected async System.Threading.Tasks.Task<System.Xml.Linq.XElement> ExecuteAsync(System.Net.Http.HttpClient client, XmlApiClientBase.RequestBuilder request)
    {
        System.Xml.Linq.XElement result;
        try
        {
            System.Net.Http.HttpRequestMessage httpRequestMessage = CreateHttpRequestMessage(request);
            using (System.Net.Http.HttpResponseMessage httpResponseMessage = await client.SendAsync(httpRequestMessage))
            {
                using (System.IO.Stream stream = await httpResponseMessage.Content.ReadAsStreamAsync())
                {
                    result = XmlDataSerializer.LoadFromStream(stream);
                }
            }
        }
        catch (System.Exception ex)
        {
            // The innermost exception decides the category. HttpClient reports a timeout as
            // TaskCanceledException and wraps socket errors in outer exceptions.
            System.Exception baseException = ex.GetBaseException();
            System.Threading.Tasks.TaskCanceledException canceledException =
                baseException as System.Threading.Tasks.TaskCanceledException;
            if (canceledException != null)
            {
                throw new NetworkFault(canceledException.GetBaseException().Message, canceledException, null);
            }

            if (baseException is System.Net.Sockets.SocketException socketException)
            {
                var socketErrorCode = socketException.SocketErrorCode;
                // Network-down, unreachable, refused and host errors mean the server could not be
                // reached, so they become NetworkFault. Other socket errors become CancelError.
                if (socketErrorCode == System.Net.Sockets.SocketError.NetworkDown ||
                    socketErrorCode == System.Net.Sockets.SocketError.NetworkUnreachable ||
                    socketErrorCode == System.Net.Sockets.SocketError.ConnectionRefused ||
                    socketErrorCode == System.Net.Sockets.SocketError.HostDown ||
                    socketErrorCode == System.Net.Sockets.SocketError.HostUnreachable)
                {
                    throw new NetworkFault(socketException.Message, socketException, null);
                }

                throw new CancelError(socketException.Message, socketException, null);
            }

            throw new CancelError(ex.Message, ex, null);
        }

        string text = result.Attribute(StringTable.Get(1874156097)).Value;
        if (text != StringTable.Get(1874156148))
        {
            // The message attribute is read here only for a non-success status.
            string text2 = result.Attribute(StringTable.Get(1874152071)).Value;
            string path = BuildUrl(request);
            var (code, detail) = ReadErrorDetails(result);
            if (!ValidateResponse(text, text2, request.Element, path, code, detail))
            {
                throw new ValidationException2(text, text2, request.Element, path, code, detail);
            }
        }

        return result;
    }

    protected virtual async System.Threading.Tasks.Task<System.Xml.Linq.XElement> ExecuteAsync(XmlApiClientBase.RequestBuilder request)
    {
        // Awaitable HttpWebRequest entry point; like ExecuteRequest, it allows one credential
        // retry.
        return await ExecuteCoreAsync(request, true);
    }

    private async System.Threading.Tasks.Task<System.Xml.Linq.XElement> ExecuteCoreAsync(XmlApiClientBase.RequestBuilder request, bool allowRetry)
    {
        System.Xml.Linq.XElement result;
        try
        {
            System.Net.WebRequest webRequest = await CreateRequestAsync(request);
            System.Net.WebResponse response = await webRequest.GetResponseAsync();
            // Parsing runs on a thread-pool task, so the blocking read of the response stream
            // stays off the caller's context.
            result = await System.Threading.Tasks.Task.Run(delegate
            {
                using (System.IO.Stream stream = response.GetResponseStream())
                {
                    return XmlDataSerializer.LoadFromStream(stream);
                }
            });
        }
        catch (System.Exception ex)
        {
            System.Net.WebException webException = ex as System.Net.WebException;
            // Same classification as ExecuteRequestCore, but with a null request path.
            if (ex is System.TimeoutException || (webException != null &&
                                                  (webException.Status == System.Net.WebExceptionStatus.Timeout ||
                                                   webException.Status == System.Net.WebExceptionStatus.ConnectFailure)))
            {
                throw new NetworkFault(ex.Message, ex, null);
            }

            string message = ex.Message;
            string suffix;
            if (webException != null)
            {
                string statusPrefix = StringTable.Get(1874156050);
                var status = webException.Status;
                suffix = statusPrefix + status;
            }
            else
            {
                suffix = string.Empty;
            }

            throw new CancelError(message + suffix, ex, null);
        }

        string text = result.Attribute(StringTable.Get(1874156097)).Value;
        string text2 = result.Attribute(StringTable.Get(1874152071)).Value;
        if (text != StringTable.Get(1874156148))
        {
            string path = BuildUrl(request);
            var (code, detail) = ReadErrorDetails(result);
            if (!ValidateResponse(text, text2, request.Element, path, code, detail))
            {
                // Mirrors the synchronous retry, awaiting the asynchronous credential refresh
                // instead.
                if (text == StringTable.Get(1874156134) && allowRetry)
                {
                    await RefreshCredentialsAsync();
                    return await ExecuteCoreAsync(request, false);
                }

                throw new ValidationException2(text, text2, request.Element, path, code, detail);
            }
        }

        return result;
    }

    protected async System.Threading.Tasks.Task ProcessAsync(XmlApiClientBase.RequestBuilder request)
    {
        // Discards the element. A rejected status still surfaces as an exception from
        // ExecuteAsync.
        await ExecuteAsync(request);
    }

    protected async System.Threading.Tasks.Task<T> ProcessAsync<T>(XmlApiClientBase.RequestBuilder request)
    {
        System.Xml.Linq.XElement element = await ExecuteAsync(request);
        return (T)Serializer.ReadMember(typeof(T), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), element, StringTable.Get(1874118537), null);
    }

    protected void SendTyped<T>(XmlApiClientBase.RequestBuilder request, System.Action<System.Exception, System.Xml.Linq.XElement> onFailure,
        System.Action<T> onResult) where T : new()
    {
        // The success element is deserialized before onResult runs. A deserialization exception is
        // caught in ResponseCallback and passed to onFailure.
        SendWithCallbacks(request, onFailure, delegate(System.Xml.Linq.XElement element)
         {
             onResult((T)Serializer.ReadMember(typeof(T), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), element, StringTable.Get(1874118537), null));
         });
    }

    protected void SendWithCallback(XmlApiClientBase.RequestBuilder request, System.Action<System.Exception, System.Xml.Linq.XElement> onFailure, System.Action onComplete)
    {
        // onComplete runs on success and ignores the response element.
        SendWithCallbacks(request, onFailure, delegate { onComplete(); });
    }

    protected void SendWithCallback<T>(XmlApiClientBase.RequestBuilder request, System.Action<System.Exception, System.Xml.Linq.XElement> onFailure,
        System.Action<T> onResult)
    {
        // Same as SendTyped, without the new() constraint on T.
        SendWithCallbacks(request, onFailure, delegate(System.Xml.Linq.XElement element) { onResult((T)Serializer.ReadMember(typeof(T), StringTable.Get(1874118549), XmlDataSerializer.NullValue(), element, StringTable.Get(1874118537), null)); });
    }

    private (string code, string detail) ReadErrorDetails(System.Xml.Linq.XElement element)
    {
        // The null-conditional access turns a missing attribute into null instead of an exception,
        // so both values are optional.
        string item = element.Attribute(StringTable.Get(1874155495))?.Value;
        return new System.ValueTuple<string, string>(item, element.Attribute(StringTable.Get(1874155411))?.Value);
    }
}
