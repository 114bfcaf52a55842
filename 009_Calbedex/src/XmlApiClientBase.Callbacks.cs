public abstract partial class XmlApiClientBase
{
    /// <summary>
    /// Links one callback attempt to its RequestContext and carries the parsed reply from
    /// ResponseCallback to the status check. SendCallbackRequest builds a new instance for every
    /// attempt, so a retry starts again with Response null.
    /// </summary>
    private sealed class CallbackContext
    {
        /// <summary>
        /// Set by ResponseCallback.OnResponse once the response stream has been parsed; it stays
        /// null when parsing throws.
        /// </summary>
        public System.Xml.Linq.XElement Response;

        public XmlApiClientBase.RequestContext Context;

        /// <summary>
        /// Passed to BeginSendRequest as its success step, so it runs only after the request body
        /// has been written and closed. It then starts the asynchronous response read, with
        /// ResponseCallback holding the request and this context.
        /// </summary>
        internal void OnRequestCreated(System.Net.HttpWebRequest request)
        {
            XmlApiClientBase.ResponseCallback callback = new XmlApiClientBase.ResponseCallback();
            callback.Context = this;
            callback.Request = request;
            callback.Request.BeginGetResponse(callback.OnResponse, null);
        }
    }

    /// <summary>
    /// Holds the state of a single-part asynchronous send between BeginGetRequestStream and its
    /// completion; BeginSendRequest fills every field before the write starts.
    /// </summary>
    private sealed class SingleRequestCallback
    {
        public System.Net.HttpWebRequest Request;

        public XmlApiClientBase Owner;

        public string Body;

        public System.Action<System.Net.HttpWebRequest> OnSuccess;

        public System.Action<System.Exception> OnError;

        /// <summary>
        /// Ends the stream request, writes the UTF-8 body and then hands the request to OnSuccess.
        /// Any exception, including one thrown by OnSuccess itself, goes to OnError. Exceptions
        /// from OnError are swallowed, so nothing escapes onto the completion thread.
        /// </summary>
        internal void OnRequestStream(System.IAsyncResult result)
        {
            try
            {
                using (System.IO.Stream stream = Request.EndGetRequestStream(result))
                {
                    Owner.WriteBody(stream, Body);
                    // The body must be closed before OnSuccess starts the response read.
                    stream.Close();
                    if (OnSuccess != null)
                    {
                        OnSuccess(Request);
                    }
                }
            }
            catch (System.Exception ex)
            {
                try
                {
                    if (OnError != null)
                    {
                        OnError(ex);
                    }
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Finishes the response half of a callback request. Every path except the credential retry
    /// ends in EndOperation. The retry returns early because the resent attempt carries the same
    /// pending operation and ends it itself.
    /// </summary>
    private sealed class ResponseCallback
    {
        public System.Net.HttpWebRequest Request;

        public XmlApiClientBase.CallbackContext Context;

        internal void OnResponse(System.IAsyncResult result)
        {
            try
            {
                using (System.Net.WebResponse response = Request.EndGetResponse(result))
                {
                    using (System.IO.Stream stream = response.GetResponseStream())
                    {
                        try
                        {
                            // A parse failure is rethrown as CancelError, and the outer catch
                            // wraps that again. OnFailure therefore receives a CancelError whose
                            // inner exception is this CancelError.
                            Context.Response = XmlDataSerializer.LoadFromStream(stream);
                        }
                        catch (System.Exception ex)
                        {
                            throw new XmlApiClientBase.CancelError(StringTable.Get(1874156127), ex, null);
                        }

                        XmlApiClientBase.RequestContext context = Context.Context;
                        // Exceptions raised here, including any thrown by OnSuccess, go to
                        // OnFailure instead of the outer handler.
                        try
                        {
                            string status = Context.Response.Attribute(StringTable.Get(1874156097)).Value;
                            string message = Context.Response.Attribute(StringTable.Get(1874152071)).Value;
                            if (status != StringTable.Get(1874156148))
                            {
                                string path = context.Owner.BuildUrl(context.Request);
                                var (code, detail) = context.Owner.ReadErrorDetails(Context.Response);
                                // A validator that returns true accepts the non-success status,
                                // and this attempt then finishes without calling either callback.
                                if (!context.Owner.ValidateResponse(status, message, context.Request.Element, path, code, detail))
                                {
                                    // The resend passes false for allowRetry, so credentials are
                                    // refreshed at most once per operation. The return skips
                                    // EndOperation because SendCallbackRequest does not call
                                    // BeginOperation again.
                                    if (status == StringTable.Get(1874156134) && context.AllowRetry)
                                    {
                                        context.Owner.RefreshCredentials();
                                        context.Owner.SendCallbackRequest(context.Request, context.OnFailure, context.OnSuccess, false);
                                        return;
                                    }

                                    if (context.OnFailure != null)
                                    {
                                        context.OnFailure(new XmlApiClientBase.ValidationException2(status, message, context.Request.Element, path, code, detail), context.Request.Element);
                                    }
                                }
                            }
                            else if (context.OnSuccess != null)
                            {
                                context.OnSuccess(Context.Response);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            try
                            {
                                if (context.OnFailure != null)
                                {
                                    context.OnFailure(ex, context.Request.Element);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Catches failures to end the response or open its stream, and the rethrown parse
                // error, and reports them to OnFailure wrapped as CancelError.
                try
                {
                    if (Context.Context.OnFailure != null)
                    {
                        Context.Context.OnFailure(new XmlApiClientBase.CancelError(ex.Message, ex, null), Context.Context.Request.Element);
                    }
                }
                catch
                {
                }
            }

            Context.Context.Owner.EndOperation();
        }
    }

    /// <summary>
    /// Multipart counterpart of SingleRequestCallback. Boundary must be the same value already
    /// written into the request's content type, which BeginSendRequest ensures by creating it
    /// first.
    /// </summary>
    private sealed class MultipartCallback
    {
        public System.Net.HttpWebRequest Request;

        public XmlApiClientBase Owner;

        public string Body;

        public System.Collections.Generic.Dictionary<string, byte[]> Attachments;

        public string Boundary;

        public System.Action<System.Net.HttpWebRequest> OnSuccess;

        public System.Action<System.Exception> OnError;

        /// <summary>
        /// Same flow and error routing as SingleRequestCallback.OnRequestStream, but the body
        /// carries the XML part plus every attachment.
        /// </summary>
        internal void OnRequestStream(System.IAsyncResult result)
        {
            try
            {
                using (System.IO.Stream stream = Request.EndGetRequestStream(result))
                {
                    Owner.WriteBody(stream, Body, Attachments, Boundary);
                    // The body must be closed before OnSuccess starts the response read.
                    stream.Close();
                    if (OnSuccess != null)
                    {
                        OnSuccess(Request);
                    }
                }
            }
            catch (System.Exception ex)
            {
                try
                {
                    if (OnError != null)
                    {
                        OnError(ex);
                    }
                }
                catch
                {
                }
            }
        }
    }

    private sealed partial class RequestContext
    {
        public XmlApiClientBase Owner;

        public XmlApiClientBase.RequestBuilder Request;

        /// <summary>
        /// When true, a rejected response with the retry status refreshes credentials and resends
        /// once with this flag false.
        /// </summary>
        public bool AllowRetry;

        /// <summary>
        /// Receives the exception together with the request element, so the caller can tell which
        /// request failed.
        /// </summary>
        public System.Action<System.Exception, System.Xml.Linq.XElement> OnFailure;

        public System.Action<System.Xml.Linq.XElement> OnSuccess;
    }
}
